/*
 * Keys for ReportStyles.TextFormatStyles, each picking the Formatting used when inserting
 * paragraphs, headers or footers.
 */
namespace ReportingLibrary.Enums
{
    public enum TextStyles
    {
        HeadingOne,
        HeadingTwo,
        HeadingThree,
        LeadingParagraph,
        StandardParagraph,
        HeaderDocumentText,
        FooterDocumentText,
        Bold,
        Italic,
        ItalicBold,
        BoldUnderline
    }
}
