namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// AssaAbloy card format; a null AssaAbloyCardFormatID is left out of AssaAbloyCardFormats_Modify.
    /// </summary>
    public class AssaAbloyCardFormat
    {
        public int? AssaAbloyCardFormatID { get; set; }
        public string Name { get; set; }
    }
}
