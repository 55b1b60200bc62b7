using Newtonsoft.Json;

namespace GalleLin.ExTasks.Intercom2N.Models
{
    /// <summary>
    /// This method requests camera information for video streaming. 
    /// The request returns all supported JPEG resolutions and video 
    /// sources supported by the camera. This method is available 
    /// for the viewing user account.
    /// </summary>
    public class CameraCaps : _2NResponse
    {
        [JsonProperty("result")]
        public CameraInfo Result { get; set; } = new();
    }

    /// <summary>
    /// Both arrays default to empty, so a reply without either field gives zero entries rather than
    /// null.
    /// </summary>
    public class CameraInfo

    {
        [JsonProperty("jpegResolution")]
        public JpegInfo[] JpegResolution { get; set; } = new JpegInfo[0];

        [JsonProperty("sources")]
        public SourceInfo[] Sources { get; set; } = new SourceInfo[0];
    }
    
    public class JpegInfo
    {
        /// <summary>
        /// One supported JPEG size, for example width 640 and height 480.
        /// </summary>
        [JsonProperty("width")]
        public int Width { get; set; }

        [JsonProperty("height")]
        public int Height { get; set; }
    }
    
    public class SourceInfo
    {
        /// <summary>
        /// The source is kept as the text the device sends.
        /// </summary>
        [JsonProperty("source")]
        public string Source { get; set; } = string.Empty;
    }
}
