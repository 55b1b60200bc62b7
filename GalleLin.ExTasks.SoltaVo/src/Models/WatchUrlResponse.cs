/*
 * Models a live-watch URL response: HLS, RTSP and RTMP addresses, their expiry times and WebRTC
 * connection details.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace GalleLin.ExTasks.SoltaVo.Models;

public class WatchUrlResponse
{
    public DateTime expire_hls { get; set; }
    public string rtsp { get; set; }
    public string hls { get; set; }
    public DateTime expire { get; set; }
    public string rtmp { get; set; }
    public Webrtc webrtc { get; set; }
    

    /// <summary>
    /// Inside this class, the nested Webrtc, Scripts and Ice_Servers hide the top-level types of
    /// the same names. The properties here therefore bind to these nested types, which are distinct
    /// types even though their fields match.
    /// </summary>
    public class Webrtc
    {
        public Ice_Servers[] ice_servers { get; set; }
        public string version { get; set; }
        public string connection_url { get; set; }
        public Scripts scripts { get; set; }
    }

    public class Scripts
    {
        public string player { get; set; }
        public string helpers { get; set; }
    }

    public class Ice_Servers
    {
        public string[] urls { get; set; }
        public string username { get; set; }
        public string credential { get; set; }
    }
}
