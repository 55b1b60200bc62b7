/*
 * Mirrors the fields of LiveViewRequest and adds a collection of LiveView camera entries.
 */
using System.Collections.Generic;

namespace FENRIVEX.APIMobile
{
    public class LiveViewResponse
    {
        public string Token { get; set; }
        public int CardholderID { get; set; }
        public int DoorID { get; set; }
        public int DoorTypeID { get; set; }
        public IEnumerable<LiveView> LiveCams { get; set; }
    }
}
