namespace GalleLin.Ultra.Models
{
    /// <summary>
    /// A live video window kept open at close, to be reopened at the next start.
    /// </summary>
    public class WindowPositionData
    {
        public double Top { get; set; }
        public double Left { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public bool Maximized { get; set; }

        /// <summary>
        /// The camera as JSON.
        /// </summary>
        public string CameraInfo { get; set; }
    }
}
