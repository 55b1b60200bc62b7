namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Maps a column of the imported file to a cardholder or card column.
    /// </summary>
    public class AutoImportFieldsConfig
    {
        public byte Card { get; set; }
        public int SystemColumnID { get; set; }
        public string SystemColumnName { get; set; }
        public int UserColumnID { get; set; }
        public string UserColumnName { get; set; }
    }
}
