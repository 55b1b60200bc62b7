/*
 * Plain data holders: a camera's tenant, token, online flag and last event time; the module's two
 * timing settings; a pairing of a database camera with a camera model from another namespace; and
 * face-add records, whose local variant adds a full file name.
 */
namespace GalleLin.ExTasks.MellaTor.Models
{
    public class CameraEvent
    {
        public int ID { get; set; }
        public int TenantID { get; set; }
        public string Name { get; set; } = string.Empty;
        public string CameraToken { get; set; } = string.Empty;
        /// <summary>
        /// Stored as UTC.
        /// </summary>
        public DateTime LastEventTime { get; set; } = DateTime.Now.ToUniversalTime();
        /// <summary>
        /// Starts false, so a new instance counts as offline until something sets it.
        /// </summary>
        public bool IsOnline { get; set; } = false;
    }

    public class ModuleSettings
    {
        /// <summary>
        /// Defaults are used whenever the settings file is missing or invalid. The minimums are 50
        /// ms and 10 s.
        /// </summary>
        public int DelayBetweenCallsMiliseconds { get; set; } = 2000;
        /// <summary>
        /// This value is in seconds, while the call delay above is in milliseconds.
        /// </summary>
        public int DelayBetweenCheckCameraOnlineSeconds { get; set; } = 60;
    }

    public class SyncCamera
    {
        /// <summary>
        /// The constructor only stores both references and does no matching or null checks.
        /// </summary>
        public SyncCamera(DataProvider.Models.MillenniumNet.CCTVCamera dbCamera, ExTasks.SoltaVo.Models.Camera mgiCamera)
        {
            DbCamera = dbCamera;
            MgiCamera = mgiCamera;
        }

        public DataProvider.Models.MillenniumNet.CCTVCamera DbCamera { get; set; }
        public ExTasks.SoltaVo.Models.Camera MgiCamera { get; set; }
    }

    public class FaceAdd
    {
        public int CardholderID { get; set; }
        public string FileName { get; set; } = string.Empty;
    }

    /// <summary>
    /// A local entry carries FileName from the base class plus FullFileName.
    /// </summary>
    public class FaceAddLocal : FaceAdd
    {
        public string FullFileName { get; set; } = string.Empty;
    }
}
