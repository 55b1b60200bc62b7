namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Download state of a controller.
    /// </summary>
    public class AssaAbloyControllerMap
    {
        public int ID { get; set; }
        /// <summary>
        /// Raw value of the communicator's DownloadStatus.
        /// </summary>
        public int Status { get; set; }
    }
}
