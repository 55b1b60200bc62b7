using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Card format: name and the kind of card it reads.
    /// </summary>
    public class CardFormat
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public CardFormatType CardTypeID { get; set; }
    }
}
