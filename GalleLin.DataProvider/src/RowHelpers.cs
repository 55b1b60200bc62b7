namespace GalleLin.DataProvider
{
    // One-column rows that stored procedures hand back, in the pattern of helperInt and helperLong
    // (ServiceConfigurationExtention.cs).

    class helperDateTime
    {
        public DateTime DateTime { get; set; }
    }

    /// <summary>
    /// Row of DahuaCamera transit lists; only the camera is read.
    /// </summary>
    class Transit
    {
        public int CameraID { get; set; }
    }

    /// <summary>
    /// Row of SaltoCardMap_GetDeleteList.
    /// </summary>
    class ExtUserIDHelper
    {
        public int ExtUserID { get; set; }
    }
}
