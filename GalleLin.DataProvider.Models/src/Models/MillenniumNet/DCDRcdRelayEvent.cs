/*
 * Pairs a relay ID with one event type, one pair per instance.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDRcdRelayEvent
    {
        public int RcdRelayID { get; set; }

        public Common.DCD.RcdEventType RcdRelayEventTypeID { get; set; }
    }
}
