namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Download state (Status) of one card's template on one BioEntry reader.
    /// </summary>
    public class BioEntryReaderStatus
    {
        public int CardID { get; set; }
        public int ReaderID { get; set; }
        public byte Status { get; set; }
        public long CardNumber { get; set; }
        public short FacilityCode { get; set; }
    }
}
