/*
 * Writes a plain RTF document as text. OpenFile creates the file and writes the opening {\rtf1
 * group, the RTF_ methods append control words and escaped text, and CloseFile writes the closing
 * brace and releases the writer. Calls must follow that order, since any write before OpenFile or
 * after CloseFile fails on a null writer.
 */
using System;
using System.Text;
using System.IO;

namespace Designer.Common
{
    public class RTFObject
    {
        private StreamWriter _sw = null;

        private Encoding encoding = System.Text.Encoding.Unicode;

        public void OpenFile(string filePath)
        {
            _sw = File.CreateText(filePath);
            _sw.WriteLine("{\\rtf1");
        }
        public string GetRtfUnicodeEscapedString(string s)
        {
            var sb = new StringBuilder();
            string defaultString = s;
            for (int i = 0; i < defaultString.Length; i++)
            {
                char c = defaultString[i];
                 if (c == '\\' || c == '{' || c == '}')
                 {
                    sb.Append(@"\" + c);
                 }
                
                else if (c <= 0x7f)
                    sb.Append(c);
                else
                    sb.Append("\\u" + (short)c + "?");
            }
            return sb.ToString();
        }

        public void RTF_bold(string text)
        {
            // Each control word goes on its own line, and the line break ends the word so
            // following text isn't read as part of it.
            _sw.WriteLine(@"\b");
            _sw.WriteLine(GetRtfUnicodeEscapedString(text));
            _sw.WriteLine(@"\b0");
        }
        public void RTF_write(string text)
        {
            _sw.WriteLine(@"\" + "par");
            _sw.WriteLine(GetRtfUnicodeEscapedString(text));
            _sw.WriteLine(@"\" + "par");
        }
        public void RTF_Tab()
        {
            _sw.WriteLine(@"\" + "tab");
        }
        public void RTF_br()
        {
            _sw.WriteLine(@"\par");
        }
        public void RTF_link(string displaytext, Uri uri)
        {
            _sw.WriteLine(@"{\field{\*\fldinst {\cs1\ul\cf2 HYPERLINK " + GetRtfUnicodeEscapedString(uri.ToString()) + "}}{\\fldrslt {\\cs1\\ul\\cf2 " + GetRtfUnicodeEscapedString(displaytext) + "}}}");
        }
        public void RTF_i(string text)
        {
            _sw.WriteLine(@"\i");
            _sw.WriteLine(GetRtfUnicodeEscapedString(text));
            _sw.WriteLine(@"\i0");
        }

        public void RTF_Center(string text)
        {
            _sw.WriteLine(@"\qc");
            _sw.WriteLine(GetRtfUnicodeEscapedString(text));
        }

        public void RTF_Justify(string text)
        {
            _sw.WriteLine(@"\ql");
            _sw.WriteLine(GetRtfUnicodeEscapedString(text));
        }

        public void CloseFile()
        {
            _sw.WriteLine("}");
            _sw.Close();
            _sw = null;
        }

    }
}
