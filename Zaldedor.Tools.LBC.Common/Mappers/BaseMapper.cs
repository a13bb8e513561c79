/*
 * Shared helpers for the mappers turn a brand, market and panel model into pieces of a SQL WHERE
 * clause. They also pick the language or market column out of a row object and load its image
 * through a picture loader. The derived mappers set Picloader in their constructors and build
 * their queries and result objects from these methods. Each switch throws ArgumentException for a
 * value it does not list, except the brand switch, which falls back to 1. The lookups give an
 * empty string in place of a null column.
 */
using System;
using System.Diagnostics;
using Zaldedor.Tools.LBC.Common.Enums;
using Zaldedor.Tools.LBC.Common.Interfaces;
using Zaldedor.Tools.Services.DAO.DTOs;
using Image = System.Drawing.Image;

namespace Zaldedor.Tools.LBC.Common.Mappers
{
    public abstract class BaseMapper
    {
        /// <summary>
        /// Assigned by the derived mappers' constructors; GetImage relies on it being set before
        /// any conversion.
        /// </summary>
        protected IPictureLoader Picloader;

        protected void WriteTraceMessage(string message)
        {
            Trace.WriteLine(message);
        }

        protected int GetBrandCodeToFilterOn(Brand brand)
        {
            //0 = Common , 1 = Zaldedor, 2 = Honeywell
            switch (brand)
            {
                case Brand.Zaldedor:
                    return 1;
                case Brand.Honeywell:
                    return 2;
                // Every brand other than Honeywell lands here, so no branch returns 0 and unlisted
                // brands filter as code 1, pasted unquoted into B.Brand = n.
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Builds one equality test on the market's enable column. Example: Market.Spain with alias
        /// "T2" gives T2.Enabled_ESP=true, while a null or empty alias gives the unqualified form
        /// with a leading space.
        /// </summary>
        protected string GenerateMarketConstraint(Market market, string tableAlias = null)
        {
            switch (market)
            {
                case Market.UK:
                    return string.IsNullOrEmpty(tableAlias) ? " Enabled_UK=true" : string.Format("{0}.Enabled_UK=true", tableAlias);
                case Market.Benelux:
                    return string.IsNullOrEmpty(tableAlias) ? " Enabled_BE=true" : string.Format("{0}.Enabled_BE=true", tableAlias);
                case Market.Germany:
                    return string.IsNullOrEmpty(tableAlias) ? " Enabled_DE=true" : string.Format("{0}.Enabled_DE=true", tableAlias);
                case Market.Italy:
                    return string.IsNullOrEmpty(tableAlias) ? " Enabled_IT=true" : string.Format("{0}.Enabled_IT=true", tableAlias);
                case Market.Nordic:
                    return string.IsNullOrEmpty(tableAlias) ? " Enabled_NOR=true" : string.Format("{0}.Enabled_NOR=true", tableAlias);
                case Market.Spain:
                    return string.IsNullOrEmpty(tableAlias) ? " Enabled_ESP=true" : string.Format("{0}.Enabled_ESP=true", tableAlias);
                default:
                    // Nothing in the query builders catches this, so it leaves LoadData after the
                    // cache has been cleared and before any query runs.
                    throw new ArgumentException("Invalid market: " + market);
            }
        }

        /// <summary>
        /// Several panel models share one compatibility flag. For example, ID50, ID50_Opal and FB2L
        /// all test IsID50Compatible, and XLS80e and XLS80e_AP both test IsXLS80eCompatible.
        /// </summary>
        protected string GeneratePanelModelConstraint(PanelModel panel, string tableAlias = null)
        {
            switch (panel)
            {
                // All yields an OR across the six flags, wrapped in parentheses so it stays one
                // term when joined to the other tests with AND; with alias T3 it begins
                // (T3.IsID50Compatible=true OR T3.IsID60Compatible=true.
                case PanelModel.All:
                    return string.IsNullOrEmpty(tableAlias)
                               ? " (IsID50Compatible=true OR IsID60Compatible=true OR IsID2000Compatible=true OR IsID3000Compatible=true OR IsPearlCompatible=true OR IsXLS80eCompatible=true)"
                               : String.Format("({0}.IsID50Compatible=true OR {0}.IsID60Compatible=true OR {0}.IsID2000Compatible=true OR {0}.IsID3000Compatible=true OR {0}.IsPearlCompatible=true OR {0}.IsXLS80eCompatible=true)", tableAlias);
                case PanelModel.ID50:
                case PanelModel.ID50_Opal:
                case PanelModel.FB2L:
                    return string.IsNullOrEmpty(tableAlias) ? " IsID50Compatible=true" : String.Format("{0}.IsID50Compatible=true", tableAlias);
                case PanelModel.ID60:
                case PanelModel.ID60_Opal:
                    return string.IsNullOrEmpty(tableAlias) ? " IsID60Compatible=true" : String.Format("{0}.IsID60Compatible=true", tableAlias);
                case PanelModel.ID2000:
                    return string.IsNullOrEmpty(tableAlias) ? " IsID2000Compatible=true" : String.Format("{0}.IsID2000Compatible=true", tableAlias);
                case PanelModel.ID3000:
                case PanelModel.ID3000_Opal:
                    return string.IsNullOrEmpty(tableAlias) ? " IsID3000Compatible=true" : String.Format("{0}.IsID3000Compatible=true", tableAlias);
                case PanelModel.Pearl:
                    return string.IsNullOrEmpty(tableAlias) ? " IsPearlCompatible=true" : String.Format("{0}.IsPearlCompatible=true", tableAlias);
                case PanelModel.XLS80e:
                case PanelModel.XLS80e_AP:
                     return string.IsNullOrEmpty(tableAlias) ? " IsXLS80eCompatible=true" : String.Format("{0}.IsXLS80eCompatible=true", tableAlias);
                default:
                    throw new ArgumentException("Invalid panel: " + panel);
            }
        }
        
        //Not used at the moment.
        protected string GenerateCategoryConstraint()
        {
            // Gives a fixed OR list on an unqualified Category column and takes no table alias.
            return    "(Category = 'MOD' OR Category = 'DET' OR Category = 'SNDR'  OR Category = 'STRB'  OR Category = 'SNDRSTRB' OR Category = 'CALL' OR Category = 'BOOST' OR Category = 'ISOL' OR Category = 'FET')";
        }

        /// <summary>
        /// The DTO constraint lets one method serve any row type carrying these Details columns,
        /// such as the auxiliary and battery rows passed by the mappers.
        /// </summary>
        protected string LookUpDetails<T>(T data, Language language) where T : DTO
        {
            string detailsForLanguage;
            switch (language)
            {
                case Language.English:
                    detailsForLanguage = data.Details_UK;
                    break;
                case Language.Spanish:
                    detailsForLanguage = data.Details_ESP;
                    break;
                case Language.French:
                    detailsForLanguage = data.Details_FR;
                    break;
                case Language.Dutch:
                    detailsForLanguage = data.Details_NL;
                    break;
                case Language.German:
                    detailsForLanguage = data.Details_DE;
                    break;
                case Language.Swedish:
                    detailsForLanguage = data.Details_SWE;
                    break;
                case Language.Italian:
                    detailsForLanguage = data.Details_IT;
                    break;
                default:
                    // An unlisted language throws here; inside the mappers' conversion methods
                    // that becomes a logged null result.
                    throw new ArgumentException(string.Format("Invalid Language: {0}", language));
            }

            // A null column gives an empty string, so callers never receive null text for a listed
            // language.
            return detailsForLanguage ?? String.Empty;
        }

        /// <summary>
        /// Maps market to its part number column; Nordic reads PartNumber_NOR and Spain
        /// PartNumber_ESP, matching the suffixes used by GenerateMarketConstraint.
        /// </summary>
        protected string LookUpPartNumber<T>(T data, Market market) where T : DTO
        {
            string partNumber;
            switch (market)
            {
                case Market.Benelux:
                    partNumber = data.PartNumber_BE;
                    break;
                case Market.Germany:
                    partNumber = data.PartNumber_DE;
                    break;
                case Market.Spain:
                    partNumber = data.PartNumber_ESP;
                    break;
                case Market.Italy:
                    partNumber = data.PartNumber_IT;
                    break;
                case Market.Nordic:
                    partNumber = data.PartNumber_NOR;
                    break;
                case Market.UK:
                    partNumber = data.PartNumber_UK;
                    break;
                default:
                    throw new ArgumentException(string.Format("Invalid market: {0}", market));
            }

            return partNumber ?? String.Empty;
        }

        /// <summary>
        /// Uses the same language mapping as LookUpDetails, English to the _UK column and Swedish
        /// to _SWE, with the same empty-string fallback.
        /// </summary>
        protected string LookUpDescription<T>(T data, Language language) where T : DTO
        {
            string description;
            switch (language)
            {
                case Language.English:
                    description = data.Description_UK;
                    break;
                case Language.Spanish:
                    description = data.Description_ESP;
                    break;
                case Language.French:
                    description = data.Description_FR;
                    break;
                case Language.Dutch:
                    description = data.Description_NL;
                    break;
                case Language.German:
                    description = data.Description_DE;
                    break;
                case Language.Swedish:
                    description = data.Description_SWE;
                    break;
                case Language.Italian:
                    description = data.Description_IT;
                    break;
                default:
                    throw new ArgumentException(string.Format("Invalid Language: {0}", language));
            }

            return description ?? String.Empty;
        }

        /// <summary>
        /// Passes the path straight to Picloader, so how a missing file or null path is handled
        /// depends on the loader supplied.
        /// </summary>
        protected Image GetImage(string imagePath)
        {
            return Picloader.GetImage(imagePath);
        }
    }
}
