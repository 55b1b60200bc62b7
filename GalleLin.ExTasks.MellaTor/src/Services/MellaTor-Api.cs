/*
 * Holds the state that the MellaTor partial files share: image size limits, injected services, the
 * cancellation sources, the customer context that Start sets, the camera poll table, and the face
 * recognition camera and group lists. Command, sync and polling methods elsewhere read and refill
 * these fields. The constructor gives the main token source, the poll task and the lists a usable
 * starting value, so commands and Stop can run before Start. ScaleImageForAWS shrinks cardholder
 * photos before they are uploaded.
 */
using Microsoft.Extensions.DependencyInjection;

using Newtonsoft.Json;

using SkiaSharp;

using System.Collections.Concurrent;
using System.Security.Cryptography.X509Certificates;

using GalleLin.Common;
using static GalleLin.Common.EventStateValue;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ExTasks.MellaTor.Interfaces;
using GalleLin.ExTasks.MellaTor.Models;
using GalleLin.ExTasks.SoltaVo.Interfaces;
using GalleLin.ExTasks.SoltaVo.Models;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

using AcceptedEventTypes = GalleLin.ExTasks.SoltaVo.Models.AcceptedEventTypes;

namespace GalleLin.ExTasks.MellaTor.Services
{
    /// <summary>
    /// MellaTor task
    /// </summary>  
    public partial class MellaTor : IExTaskModule
    {
        #region Private variables and constructors

        #region  Private constant

        /// <summary>
        /// Maximal allowed Width
        /// </summary>
        private const int MaxWidth = 1920;
        /// <summary>
        /// Maximal allowed Height
        /// </summary>
        private const int MaxHeight = 1080;

        /// <summary>
        /// Multiplier for the face upload limit: the face recognition license level times this
        /// value is the number of cardholder faces allowed, so a level of 3 allows 30 faces.
        /// </summary>
        private const int CardholdersPerCameraLicense = 10;

        #endregion


        /// <summary>
        /// Logger
        /// </summary>
        private readonly ILoggerAdapter<MellaTor> logger;
        /// <summary>
        /// MGI Helper
        /// </summary>
        private readonly IMgiHelper mgiHelper;
        /// <summary>
        /// Module settings helper
        /// </summary>
        private readonly IModuleSettingHelper moduleSetting;
        /// <summary>
        /// Service provider
        /// </summary>
        private readonly IServiceProvider serviceProvider;

        /// <summary>
        /// FaceRecognitionNotification object
        /// </summary>
        private readonly IFaceRecognitionNotification faceRecognitionNotification;
        /// <summary>
        /// LPRNotification object
        /// </summary>
        private readonly ILPRNotification lPRNotification;

        #region Service variables


        /// <summary>
        /// Token source for task cancellation
        /// </summary>
        private CancellationTokenSource cancelTokenSource;
        /// <summary>
        /// Token source for task cancellation
        /// </summary>
        private CancellationTokenSource cancelTokenSourceEventReader;

        /// <summary>
        /// Time after which ReadEventsAsync refreshes each camera's online status. MinValue makes
        /// the first pass check every camera, and after each pause the value is moved to now plus
        /// DelayBetweenCheckCameraOnlineSeconds.
        /// </summary>
        private DateTime CheckOnlineTime = DateTime.MinValue;
        /// <summary>
        /// Customer ID
        /// </summary>
        private int CustomerID;
        private int TenantID;
        private string DatabaseName;
        /// <summary>
        /// Historical log database name. CreateAlarmClip looks it up from the master database the
        /// first time it is needed and reuses it after that.
        /// </summary>
        private string hisLogDatabaseName = string.Empty;
        private IModulesHolder ModulesHolder;

        /// <summary>
        /// Read and set only under lock(this) in CameraSynchronization, so a second synchronization
        /// request returns while one is running.
        /// </summary>
        private bool taskStarted;
        /// <summary>
        /// Cameras polled for events, keyed by database camera ID. GetCamerasToReadEventsAsync
        /// fills it, ProcessEventMessage removes or renames entries, and StartReadEvents and Stop
        /// clear it.
        /// </summary>
        private ConcurrentDictionary<int, CameraEvent> camerasToReadEvents;
        /// <summary>
        /// The running event poller. StartReadEvents awaits it before starting a new one, and Stop
        /// awaits it after cancelling.
        /// </summary>
        private Task readEventsTask;

        /// <summary>
        /// Loaded in StartReadEvents. ReadEventsAsync takes its poll delay and its online-check
        /// interval from here.
        /// </summary>
        private ModuleSettings settings;

        /// <summary>
        /// Set by VerifyNeedSyncWithCloud. CameraSynchronization resyncs the cloud cameras only
        /// while this is true.
        /// </summary>
        private bool IsFaceRecognitionEnabled;
        /// <summary>
        /// IDs of the cameras last sent to the cloud by CloudCameraSynchronization. A change to or
        /// deletion of one of these cameras triggers a cloud camera resync.
        /// </summary>
        private List<int> FaceRecognitionCameras;
        /// <summary>
        /// Face recognition cardholder groups loaded by SyncFaces. ProcessEventMessage resyncs
        /// faces only for group events whose ID is in this list.
        /// </summary>
        private List<FaceRecognitionCardholderGroup> FaceRecognitionGroups;

        #endregion



        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger">Logger</param>
        /// <param name="mgiHelper">MGi helper</param>
        /// <param name="moduleSetting">Module settings</param>
        /// <param name="serviceProvider"> serviceProvider</param> 
        /// <param name="serverAddress">Server address</param>
        /// <param name="faceRecognitionNotification"> FaceRecognitionNotification object</param>
        /// <param name="lPRNotification"> LPRNotification object</param>
        public MellaTor(ILoggerAdapter<MellaTor> logger,
                       IMgiHelper mgiHelper,
                       IServerAddress serverAddress,
                       IModuleSettingHelper moduleSetting,
                       IServiceProvider serviceProvider,
                       IFaceRecognitionNotification faceRecognitionNotification,
                       ILPRNotification lPRNotification)
        {
            camerasToReadEvents = new ConcurrentDictionary<int, CameraEvent>();

            this.logger = logger;
            this.mgiHelper = mgiHelper;
            this.moduleSetting = moduleSetting;
            this.serviceProvider = serviceProvider;
            this.faceRecognitionNotification = faceRecognitionNotification;
            this.lPRNotification = lPRNotification;

            this.mgiHelper.ServerAddress = serverAddress;

            // Created here so commands and Stop have a token before Start. StartReadEvents
            // replaces it with a fresh one.
            cancelTokenSource = new CancellationTokenSource();

            // A completed task lets StartReadEvents and Stop await the poller before any poller
            // has been started.
            readEventsTask = Task.CompletedTask;
            FaceRecognitionCameras = new List<int>();
            FaceRecognitionGroups = new List<FaceRecognitionCardholderGroup>();
        }

        
        /// <summary>
        /// Returns a new bitmap that fits inside MaxWidth by MaxHeight and keeps the aspect ratio.
        /// The caller owns and disposes the result, even when it is only a copy.
        /// </summary>
        public static SKBitmap ScaleImageForAWS(SKBitmap image)
        {

            double Ratio1, Ratio2;
            Ratio1 = 1;
            Ratio2 = 1;

            // Both ratios stay 1 unless a side is over its limit; then both are computed and the
            // smaller one is used. Example: 3840x2160 gives 0.5 and 0.5, so 1920x1080. 4000x1000
            // gives 0.48 and 1.08, so 0.48 and 1920x480.
            if (image.Width > MaxWidth || image.Height > MaxHeight)
            {
                Ratio1 = ((double)MaxWidth) / image.Width;
                Ratio2 = ((double)MaxHeight) / image.Height;
            }

            var ratio = Ratio2 < Ratio1 ? Ratio2 : Ratio1;

            // An image already within both limits is copied rather than returned as is, so the
            // caller can dispose the result without disposing its own input.
            if (ratio >= 1)
            {
                return image.Copy();
            }

            // The int casts truncate, so a side can come out a pixel below the exact scaled value.
            var width = (int)(image.Width * ratio);
            var height = (int)(image.Height * ratio);

            var samplingOptions = new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear);

            return image.Resize(new SKImageInfo(width, height), samplingOptions);
        }

        #endregion
    }
}
