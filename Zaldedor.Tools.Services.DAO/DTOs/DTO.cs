namespace Zaldedor.Tools.Services.DAO.DTOs
{
    /// <summary>
    /// The columns every catalogue query returns: the item code, its image, how many may be
    /// used, and its texts per language and part numbers per market.
    /// </summary>
    public abstract class DTO
    {
        public string ItemCode { get; set; }
        public string ImagePath { get; set; }
        public int ValidQuantity { get; set; }

        public string Description_UK { get; set; }
        public string Description_FR { get; set; }
        public string Description_NL { get; set; }
        public string Description_DE { get; set; }
        public string Description_ESP { get; set; }
        public string Description_SWE { get; set; }
        public string Description_IT { get; set; }

        public string Details_UK { get; set; }
        public string Details_FR { get; set; }
        public string Details_NL { get; set; }
        public string Details_DE { get; set; }
        public string Details_ESP { get; set; }
        public string Details_SWE { get; set; }
        public string Details_IT { get; set; }

        public string PartNumber_UK { get; set; }
        public string PartNumber_BE { get; set; }
        public string PartNumber_DE { get; set; }
        public string PartNumber_IT { get; set; }
        public string PartNumber_ESP { get; set; }
        public string PartNumber_NOR { get; set; }
    }
}
