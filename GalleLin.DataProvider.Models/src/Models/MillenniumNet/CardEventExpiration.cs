using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Event (category and type) that makes a card expire.
    /// </summary>
    public class CardEventExpiration
    {
        public EventStateIDs EventCategoryID { get; set; }
        public short EventTypeID { get; set; }
    }
}
