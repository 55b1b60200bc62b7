namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Field of a magnetic card track that AssaAbloy readers read.
    /// </summary>
    public class AssaAbloyMagCardField
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsEnabled { get; set; }
        public byte OffsetPosition { get; set; }
        public byte Length { get; set; }
        public bool IncludeSeparator { get; set; }
        public byte Fields { get; set; }
    }
}
