/*
 * Pairs a controller ID with one site event type.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDSiteEvent
    {
        public int ControllerID { get; set; }

        public Common.DCD.SiteEventType EventTypeID { get; set; }
    }
}
