using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// One event (category and type) in an operator event filter, with its color and hot command.
    /// </summary>
    public class OperatorEventFilterDetail
    {
        public int OperatorEventFilterID { get; set; }
        public int OperatorID { get; set; }
        public EventStateIDs EventCategoryID { get; set; }
        public short EventTypeID { get; set; }
        public int Color { get; set; }
        public int HotCommandID { get; set; }
    }
}
