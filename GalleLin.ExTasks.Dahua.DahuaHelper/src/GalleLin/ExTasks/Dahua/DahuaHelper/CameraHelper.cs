/*
 * Manages one camera connection through the NetSDKCS client and turns its activity into
 * HardwareEventMessage events for the camera service. Start hands work off to Connect on a worker
 * thread. Connect logs in, reads the camera's time zone into timeOffset and subscribes to
 * traffic-junction picture events. SDK callbacks then report plates, disconnects and reconnect
 * attempts, and Stop tears the session down. UploadFile pushes a plate list file to the camera
 * under a single-slot semaphore, which is released on a failed start or by transferCallback when
 * the SDK signals the end. OfflineEventSent is checked on every offline path, so OffLine goes out
 * once until a successful login or a new Start.
 */
using Microsoft.Extensions.DependencyInjection;
using NetSDKCS;
using System.Runtime.InteropServices;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue;
using static GalleLin.Common.EventStateValue.DahuaCamera;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ExTasks.DahuaCommon.Models;
using GalleLin.ExTasks.DahuaServerCommon;
using GalleLin.ServerCommon;

namespace GalleLin.ExTasks.Dahua.DahuaHelper;

public class CameraHelper : ICameraHelper {
    /// <summary>
    /// Binds the instance's methods to delegates held in fields, which keeps them reachable while
    /// the native SDK holds pointers to them. The fields are static, so each new instance
    /// overwrites them with delegates bound to itself.
    /// </summary>
    public CameraHelper() {
        m_DisConnectCallBack = DisconnectCallBack;
        m_AnalyzerDataCallBack = AnalyzerDataCallBack;
        m_transferCallback = transferCallback;
        m_ReConnectCallBack = HaveReConnectCallBack;
    }

    private int CompanyID;
    private ILoggerAdapter logger;

    private CCTVCamera cctvCamera;
    private Camera CameraConfig;
    private ICameraService cameraService;
    private IServiceProvider serviceProvider;
    /// <summary>
    /// Set by SDK Init and cleared on every path that calls Cleanup; nothing in this class reads
    /// it.
    /// </summary>
    private bool isSdkInit;
    private IntPtr m_LoginID = IntPtr.Zero;
    private IntPtr m_EventID = IntPtr.Zero;
    /// <summary>
    /// Initial count 1, so only one plate file transfer runs at a time. UploadFile takes the slot;
    /// it is released on a failed start, or by transferCallback once the SDK reports the end of the
    /// transfer.
    /// </summary>
    private readonly SemaphoreSlim signal = new(1);
    /// <summary>
    /// Name and count of the file currently being transferred, stored by UploadFile so
    /// transferCallback and DeleteFile can use them after UploadFile has returned.
    /// </summary>
    private string fileName = string.Empty;
    /// <summary>
    /// Camera time zone in seconds east of UTC, filled by Connect from the NTP settings and
    /// subtracted from event times in AnalyzerDataCallBack. It stays 0, or at its previous value,
    /// if the settings cannot be read or the zone is not mapped.
    /// </summary>
    private int timeOffset;
    /// <summary>
    /// Ensures a single OffLine event per outage; it is set when OffLine is sent and cleared by
    /// Start and by a successful login.
    /// </summary>
    private bool OfflineEventSent;
    /// <summary>
    /// Compared with the SDK's last-error text: Stop suppresses events for this error, and
    /// UploadFile asks for a reconnect when it sees it.
    /// </summary>
    private string HandleIsInvalid = "Handle is invalid";


    /// <summary>
    /// Set by Stop so a later disconnect callback does not request a reconnect. DisconnectCallBack
    /// also sets it, so only the first disconnect after Start triggers Reconnect.
    /// </summary>
    private bool StopCommandReceived;
    int PlatesCount;
    static fDisConnectCallBack m_DisConnectCallBack;
    static fAnalyzerDataCallBack m_AnalyzerDataCallBack;
    static fHaveReConnectCallBack m_ReConnectCallBack;
    static fTransFileCallBack m_transferCallback;

    /// <summary>
    /// Returns right after storing the dependencies; the login runs on the thread pool, so
    /// IsConnected stays false until Connect succeeds.
    /// </summary>
    public void Start(int CompanyID, CCTVCamera cctvCamera, Camera camera, ICameraService cameraService, ILoggerAdapter logger, IServiceProvider serviceProvider) {
        this.logger = logger;
        this.serviceProvider = serviceProvider;
        this.CompanyID = CompanyID;
        CameraConfig = camera;
        this.cctvCamera = cctvCamera;
        this.cameraService = cameraService;
        OfflineEventSent = false;
        Task.Run(Connect);
    }

    /// <summary>
    /// Stamps the message with this camera's ID, name and tenant. If no camera service was
    /// supplied, the event is silently dropped.
    /// </summary>
    void SendEventMessage(DateTime eventTime, DahuaCameraEvent eventType, string AdditionalInfo = "") {
        var eventMessage = new HardwareEventMessage {
            CompanyID = CompanyID,
            ObjectTypeID = ObjectType.OBJECT_CCTV,
            ObjectID = cctvCamera.ID,
            Time = eventTime,
            StateValueID = eventType,
            FormatArgs = null,
            ObjectName = cctvCamera.Name,
            OriginID = 0,
            Tenants = [cctvCamera.TenantID],
            AdditionalInfo = AdditionalInfo
        };

        cameraService?.SendEvent(eventMessage, eventType);
    }

    /// <summary>
    /// Performs a throwaway login with the given settings and returns true only if the SDK returned
    /// a non-zero login handle. Any exception counts as false, and Cleanup runs on every path. The
    /// handle is written into the shared m_LoginID field that IsConnected and UploadFile read.
    /// </summary>
    public bool ValidateCredential(Camera config) {
        var res = false;
        try {
            NET_DEVICEINFO_Ex stuDeviceinfo = new NET_DEVICEINFO_Ex();
            isSdkInit = NETClient.Init(m_DisConnectCallBack, IntPtr.Zero);

            NETClient.SetAutoReconnect(m_ReConnectCallBack, IntPtr.Zero);

            m_LoginID = NETClient.LoginWithHighLevelSecurity(config.IPAddress, config.Port, config.LoginName, config.Password, EM_LOGIN_SPAC_CAP_TYPE.TCP, IntPtr.Zero, ref stuDeviceinfo);
            res = m_LoginID != IntPtr.Zero;
        } catch {

        }
        NETClient.Cleanup();
        return res;
    }

    void Connect() {

        logger.LogInformation("{caller:l} CustomerID:{CompanyID}, {@cctvCamera}. Connect started", Helpers.GetFullName(this), CompanyID, cctvCamera);

        try {
            NET_DEVICEINFO_Ex stuDeviceinfo = new NET_DEVICEINFO_Ex();
            // The disconnect and auto-reconnect callbacks are registered with the SDK before
            // login, so they apply to the session opened here.
            isSdkInit = NETClient.Init(m_DisConnectCallBack, IntPtr.Zero);

            NETClient.SetAutoReconnect(m_ReConnectCallBack, IntPtr.Zero);

            m_LoginID = NETClient.LoginWithHighLevelSecurity(CameraConfig.IPAddress, CameraConfig.Port, CameraConfig.LoginName, CameraConfig.Password, EM_LOGIN_SPAC_CAP_TYPE.TCP, IntPtr.Zero, ref stuDeviceinfo);
            // A zero handle means login failed. The failure event carries the SDK error text,
            // OffLine is sent only if not already sent, and the SDK is cleaned up so a later Start
            // can Init again.
            if (m_LoginID == IntPtr.Zero) {
                var lastError = NETClient.GetLastError();
                logger.LogError("{caller:l} CustomerID:{CompanyID}, {@cctvCamera}. Login failed. {error}", Helpers.GetFullName(this), CompanyID, cctvCamera, lastError);
                SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.LoginFailed), lastError);
                if (!OfflineEventSent) {
                    SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.OffLine));
                    OfflineEventSent = true;
                }
                isSdkInit = false;
                NETClient.Cleanup();
                return;

            }
        } catch (Exception ex) {
            isSdkInit = false;
            NETClient.Cleanup();
            logger.LogError(ex, "{caller:l} CustomerID:{CompanyID}, {@cctvCamera}. Connect failed.", Helpers.GetFullName(this), CompanyID, cctvCamera);
            SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.LoginFailed), ex.Message);
            if (!OfflineEventSent) {
                SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.OffLine));
                OfflineEventSent = true;
            }
            return;
        }
        logger.LogInformation("{caller:l} CustomerID:{CompanyID}, {@cctvCamera}. Successfully connected", Helpers.GetFullName(this), CompanyID, cctvCamera);

        // Reaching here means login succeeded, so the online state is reported and the OffLine
        // guard is re-armed for the next outage.
        SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.OnLine));
        OfflineEventSent = false;

        object infoObj = new object();
        // Reads the NTP configuration for channel -1 with a 5000 timeout. On success infoObj holds
        // a boxed NET_CFG_NTP_INFO, which is cast below.
        if (NETClient.GetNewDevConfig(m_LoginID, -1, "NTP", ref infoObj, typeof(NET_CFG_NTP_INFO), 5000)) {
            var info = (NET_CFG_NTP_INFO)infoObj;
            // Maps each zone value to a fixed offset in seconds, including half-hour and
            // quarter-hour zones. For example, ZONE_4 gives 3*3600 + 30*60 = 12600 and ZONE_23
            // gives -12600. A zone not listed leaves timeOffset unchanged.
            switch (info.emTimeZoneType) {
                case EM_CFG_TIME_ZONE_TYPE.ZONE_0:
                    timeOffset = 0;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_1:
                    timeOffset = 1 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_2:
                    timeOffset = 2 * 3600;
                    break;

                case EM_CFG_TIME_ZONE_TYPE.ZONE_3:
                    timeOffset = 3 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_4:
                    timeOffset = 3 * 3600 + 30 * 60;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_5:
                    timeOffset = 4 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_6:
                    timeOffset = 4 * 3600 + 30 * 60;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_7:
                    timeOffset = 5 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_8:
                    timeOffset = 5 * 3600 + 30 * 60;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_9:
                    timeOffset = 5 * 3600 + 45 * 60;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_10:
                    timeOffset = 6 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_11:
                    timeOffset = 6 * 3600 + 30 * 60;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_12:
                    timeOffset = 7 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_13:
                    timeOffset = 8 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_14:
                    timeOffset = 9 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_15:
                    timeOffset = 9 * 3600 + 30 * 60;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_16:
                    timeOffset = 10 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_17:
                    timeOffset = 11 * 3600;
                    break;

                case EM_CFG_TIME_ZONE_TYPE.ZONE_18:
                    timeOffset = 12 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_19:
                    timeOffset = 13 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_20:
                    timeOffset = -1 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_21:
                    timeOffset = -2 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_22:
                    timeOffset = -3 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_23:
                    timeOffset = -(3 * 3600 + 30 * 60);
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_24:
                    timeOffset = -4 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_25:
                    timeOffset = -5 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_26:
                    timeOffset = -6 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_27:
                    timeOffset = -7 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_28:
                    timeOffset = -8 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_29:
                    timeOffset = -9 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_30:
                    timeOffset = -10 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_31:
                    timeOffset = -11 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_32:
                    timeOffset = -12 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_33:
                    timeOffset = -(3600 * 4 + 30 * 60);
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_34:
                    timeOffset = 10 * 3600 + 30 * 60;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_35:
                    timeOffset = 14 * 3600;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_36:
                    timeOffset = -(9 * 3600 + 30 * 60);
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_37:
                    timeOffset = 8 * 3600 + 30 * 60;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_38:
                    timeOffset = 8 * 3600 + 45 * 60;
                    break;
                case EM_CFG_TIME_ZONE_TYPE.ZONE_39:
                    timeOffset = 12 * 3600 + 45 * 60;
                    break;
            }
            logger.LogInformation("{caller:l} CustomerID:{CompanyID}, {@cctvCamera}. Camera timeout offset {offset} seconds", Helpers.GetFullName(this), CompanyID, cctvCamera, timeOffset);
        } else {
            var error = NETClient.GetLastError();
            logger.LogError("{caller:l} CustomerID:{CompanyID}, {@cctvCamera}{newline}Receive device settings failed. {error}", Helpers.GetFullName(this), CompanyID, cctvCamera, Environment.NewLine, error);
            SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.FailedReadSettings), error);
        }



        // Subscribes to traffic-junction events on channel 0 with pictures, delivered to
        // AnalyzerDataCallBack. m_LoginID is passed as the user value, but the callback does not
        // use it.
        m_EventID = NETClient.RealLoadPicture(m_LoginID, 0, (uint)EM_EVENT_IVS_TYPE.TRAFFICJUNCTION, true, m_AnalyzerDataCallBack, m_LoginID, IntPtr.Zero);
        // A failed subscription is reported, but the login stays open and IsConnected still
        // returns true.
        if (m_EventID == IntPtr.Zero) {
            var error = NETClient.GetLastError();
            logger.LogError("{caller:l} CustomerID:{CompanyID}, {@cctvCamera}{newline}Subscribe to events failed. {error}", Helpers.GetFullName(this), CompanyID, cctvCamera, Environment.NewLine, error);
            SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.EventSubsribeFailed), error);
        }


    }

    /// <summary>
    /// Setting the flag first stops a disconnect callback raised during teardown from requesting a
    /// reconnect.
    /// </summary>
    public void Stop() {
        StopCommandReceived = true;
        logger.LogInformation("{caller:l} CustomerID:{CompanyID}, {@cctvCamera}", Helpers.GetFullName(this), CompanyID, cctvCamera);

        // Unsubscribe and logout run only when a subscription handle exists. "Handle is invalid"
        // errors are logged but not sent as events.
        if (m_EventID != IntPtr.Zero) {
            if (!NETClient.StopLoadPic(m_EventID)) {
                var error = NETClient.GetLastError();
                logger.LogError("{caller:l} CustomerID:{CompanyID}, {@cctvCamera}{newline}Unsubscribe event failed. {error}", Helpers.GetFullName(this), CompanyID, cctvCamera, Environment.NewLine, error);
                if (!error.Equals(HandleIsInvalid))
                    SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.StopSubscribingIntelligentEventFailed), error);
            }

            if (!NETClient.Logout(m_LoginID)) {
                var error = NETClient.GetLastError();
                logger.LogError("{caller:l} CustomerID:{CompanyID}, {@cctvCamera}{newline}Logout failed. {error}", Helpers.GetFullName(this), CompanyID, cctvCamera, Environment.NewLine, error);
                if (!error.Equals(HandleIsInvalid))
                    SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.LogoutFailed), error);
            }
            // The handles are cleared even when unsubscribe or logout failed, so IsConnected
            // reports false afterwards.
            m_EventID = IntPtr.Zero;
            m_LoginID = IntPtr.Zero;
            isSdkInit = false;
        }
        // Cleanup and the one-time OffLine event run whether or not a session existed.
        NETClient.Cleanup();
        if (!OfflineEventSent) {
            SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.OffLine));
            OfflineEventSent = true;
        }
    }

    /// <summary>
    /// Called by the SDK when the connection drops. It reports OffLine once, clears the handles and
    /// releases the SDK. Unless Stop ran first, it asks the service to rebuild the connection
    /// through Reconnect.
    /// </summary>
    void DisconnectCallBack(IntPtr lLoginID, IntPtr pchDVRIP, int nDVRPort, IntPtr dwUser) {

        logger.LogInformation("{caller:l} CustomerID:{CompanyID}, {@cctvCamera}", Helpers.GetFullName(this), CompanyID, cctvCamera);

        if (!OfflineEventSent) {
            SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.OffLine));
            OfflineEventSent = true;
        }
        m_LoginID = IntPtr.Zero;
        m_EventID = IntPtr.Zero;
        isSdkInit = false;
        NETClient.Cleanup();
        if (StopCommandReceived == false) {
            StopCommandReceived = true;
            Reconnect();
        }
    }

    /// <summary>
    /// Handles subscribed picture events and always returns 0. Event types other than traffic
    /// junction are only logged.
    /// </summary>
    int AnalyzerDataCallBack(IntPtr lAnalyzerHandle, uint dwEventType, IntPtr pEventInfo, IntPtr pBuffer, uint dwBufSize, IntPtr dwUser, int nSequence, IntPtr reserved) {

        logger.LogInformation("{caller:l} CustomerID:{CompanyID}, {@cctvCamera}", Helpers.GetFullName(this), CompanyID, cctvCamera);

        if (dwEventType == (uint)EM_EVENT_IVS_TYPE.TRAFFICJUNCTION) {
            NET_DEV_EVENT_TRAFFICJUNCTION_INFO stTrafficJunctionInfo = (NET_DEV_EVENT_TRAFFICJUNCTION_INFO)Marshal.PtrToStructure(pEventInfo, typeof(NET_DEV_EVENT_TRAFFICJUNCTION_INFO));
            // The device time is treated as camera-local. The offset subtracted is the camera zone
            // plus one hour when the host's zone is in daylight saving time right now. For
            // example, timeOffset 7200 with DST active gives 10800, so a device time of 14:00
            // becomes 11:00 UTC.
            DateTime DevEventTime = stTrafficJunctionInfo.UTC.ToDateTime();
            int additionOffset = timeOffset;
            if (TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now)) {
                additionOffset += 3600;
            }
            DateTime eventTimeUTC = DateTime.SpecifyKind(DevEventTime.AddSeconds(-1 * additionOffset), DateTimeKind.Utc);
            logger.LogInformation("{caller:l} CustomerID:{CompanyID}, {cctvCamera}, {eventTime},{eventTimeUtc},{localTime}", Helpers.GetFullName(this), CompanyID, cctvCamera.Name, DevEventTime, eventTimeUTC, eventTimeUTC.ToLocalTime());
            // The event is stamped with the host's local time, and the plate number is trimmed and
            // passed as the additional info.
            SendEventMessage(eventTimeUTC.ToLocalTime(), new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.LicensePlateDetected), stTrafficJunctionInfo.stTrafficCar.szPlateNumber.Trim());

        }
        return 0;
    }

    /// <summary>
    /// Progress callback for plate list transfers. In the code, nState 0 with nSendSize -1 means
    /// the transfer ended, and the matching stop command is then sent on the same handle.
    /// </summary>
    void transferCallback(IntPtr lHandle, int nTransType, int nState, int nSendSize, int nTotalSize, IntPtr dwUser) {
        if (nTransType == (int)EM_FIELTRANSMIT_TYPE.BLACKWHITE_LOAD) {
            if (nState == 0 && nSendSize == -1) {
                IntPtr iret = NETClient.FileTransmit(m_LoginID, EM_FIELTRANSMIT_TYPE.BLACKWHITE_LOAD_STOP, lHandle, null, IntPtr.Zero, 5000);
                if (iret <= 0) {
                    var error = NETClient.GetLastError();
                    logger.LogError("{caller:l}({fileName},{PlatesCount}) CustomerID:{CompanyID}, {@cctvCamera}{newline}License plates download failed. {error}", Helpers.GetFullName(this), fileName, PlatesCount, CompanyID, cctvCamera, Environment.NewLine, error);
                    SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.LPSyncFailed), error);
                }
            }
        } else if (nTransType == (int)EM_FIELTRANSMIT_TYPE.BLACKWHITETRANS_SEND) {
            if (nState == 0 && nSendSize == -1) {
                IntPtr iret = NETClient.FileTransmit(m_LoginID, EM_FIELTRANSMIT_TYPE.BLACKWHITETRANS_STOP, lHandle, null, IntPtr.Zero, 5000);
                if (iret <= 0) {
                    var error = NETClient.GetLastError();
                    logger.LogError("{caller:l}({fileName},{PlatesCount}) CustomerID:{CompanyID}, {@cctvCamera}{newline}License plates download failed. {error}", Helpers.GetFullName(this), fileName, PlatesCount, CompanyID, cctvCamera, Environment.NewLine, error);
                    SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.LPSyncFailed), error);
                }
            }
        }

        // Runs for any negative nSendSize, including the -1 case above, whatever the stop call
        // returned. It reports the sync as finished, hands the file to the service and frees the
        // slot that UploadFile took.
        if (nSendSize < 0) {
            logger.LogInformation("{caller:l}({fileName},{PlatesCount}) CustomerID:{CompanyID}, {@cctvCamera}{newline}License plates successfully downloaded.", Helpers.GetFullName(this), fileName, PlatesCount, CompanyID, cctvCamera, Environment.NewLine);
            SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.LPSyncFinished), $"Download {PlatesCount} plates.");

            cameraService?.DownloadPlatesCompleted(fileName, cctvCamera.ID);

            signal.Release();
        }
    }

    /// <summary>
    /// Only reports the reconnect attempt; the login and event handles are left as they are.
    /// </summary>
    void HaveReConnectCallBack(IntPtr lLoginID, IntPtr pchDVRIP, int nDVRPort, IntPtr dwUser) {
        SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.ConnectionLostReconnecting));
        logger.LogInformation("{caller:l}() CustomerID:{CompanyID}. Reconnecting", Helpers.GetFullName(this), CompanyID, cctvCamera);
    }

    /// <summary>
    /// Deletes the current transfer file through a short-lived scope and clears fileName, so the
    /// name is not reused.
    /// </summary>
    void DeleteFile() {
        using (var scope = serviceProvider.CreateScope()) {
            var filesHelper = scope.ServiceProvider.GetRequiredService<IFilesHelper>();
            filesHelper.DeleteFile(fileName, false);
            fileName = string.Empty;
        }
    }

    /// <summary>
    /// True while a login handle is held. It is cleared by DisconnectCallBack and by Stop when a
    /// subscription exists.
    /// </summary>
    public bool IsConnected => m_LoginID!=IntPtr.Zero;

    /// <summary>
    /// Returns true once a transfer has started; the file is then kept for transferCallback. Every
    /// false return deletes the file.
    /// </summary>
    public async Task<bool> UploadFile(string fileName, int PlatesCount) {
        // With no session the file is deleted at once and the semaphore is never taken, so no
        // release is needed.
        if (m_LoginID == IntPtr.Zero) {
            using (var scope = serviceProvider.CreateScope())
                scope.ServiceProvider.GetRequiredService<IFilesHelper>().DeleteFile(fileName, false);
            return false;
        }


        bool callDeleteFile = false;
        bool transferStarted = false;
        // Waits until any previous transfer has released the slot, so fileName and PlatesCount are
        // not overwritten while a callback still needs them.
        await signal.WaitAsync();
        logger.LogInformation("{caller:l}({fileName},{PlatesCount}) CustomerID:{CompanyID}, {@cctvCamera}{newline}Start download license plates", Helpers.GetFullName(this), fileName, PlatesCount, CompanyID, cctvCamera, Environment.NewLine);


        try {
            NET_DEV_BLACKWHITE_LIST_INFO stuSetInfo = new NET_DEV_BLACKWHITE_LIST_INFO();
            this.fileName = fileName;
            this.PlatesCount = PlatesCount;

            stuSetInfo.szFile = fileName;
            stuSetInfo.byFileType = 1;
            stuSetInfo.byAction = 0;


            // START opens a transfer for the file and returns a handle. SEND then pushes it using
            // that handle, and both report progress to transferCallback.
            IntPtr iLoginHandle = NETClient.FileTransmit(m_LoginID, EM_FIELTRANSMIT_TYPE.BLACKWHITETRANS_START, stuSetInfo, m_transferCallback, IntPtr.Zero, 5000); // proprietary handle
            if (iLoginHandle > 0) {
                IntPtr iret = NETClient.FileTransmit(m_LoginID, EM_FIELTRANSMIT_TYPE.BLACKWHITETRANS_SEND, iLoginHandle, m_transferCallback, IntPtr.Zero, 5000);
                if (iret <= 0) {
                    var error = NETClient.GetLastError();
                    logger.LogError("{caller:l}({fileName},{PlatesCount}) CustomerID:{CompanyID}, {@cctvCamera}{newline}License plates download failed. {error}", Helpers.GetFullName(this), fileName, PlatesCount, CompanyID, cctvCamera, Environment.NewLine, error);
                    SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.LPRyncStartFailed), error);
                    // On a failed start the slot is released here, because no completion callback
                    // will come. The finally block then deletes the file. An invalid-handle error
                    // also asks the service to reconnect.
                    callDeleteFile = true;
                    signal.Release();
                    if (error.Equals(HandleIsInvalid))
                        Reconnect();
                    return false;
                }
            } else {
                var error = NETClient.GetLastError();
                logger.LogError("{caller:l}({fileName},{PlatesCount}) CustomerID:{CompanyID}, {@cctvCamera}{newline}License plates download failed. {error}", Helpers.GetFullName(this), fileName, PlatesCount, CompanyID, cctvCamera, Environment.NewLine, error);
                SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.LPRyncStartFailed), error);
                callDeleteFile = true;
                signal.Release();
                if (error.Equals(HandleIsInvalid))
                    Reconnect();
                return false;
            }

            // From here the transfer belongs to transferCallback, which releases the slot and
            // reports completion.
            transferStarted = true;
            SendEventMessage(DateTime.Now, new DahuaCameraEvent(DahuaCameraEvent.ValueIDs.LPSyncStarted));
        } catch (Exception ex) {
            logger.LogError(ex, "{caller:l}({fileName},{PlatesCount}) CustomerID:{CompanyID}, {@cctvCamera}", Helpers.GetFullName(this), fileName, PlatesCount, CompanyID, cctvCamera);
            // Before the transfer started no callback will release the slot or take the file.
            if (!transferStarted && !callDeleteFile) {
                callDeleteFile = true;
                signal.Release();
                return false;
            }
        } finally {
            // Runs on every exit, including the early returns, so each failed start removes its
            // file.
            if (callDeleteFile)
                DeleteFile();
        }
        return true;
    }

    /// <summary>
    /// Does not reconnect by itself. It sends a CCTVReconnect audit message for this camera to the
    /// service, which is expected to act on it.
    /// </summary>
    private void Reconnect() {
        cameraService?.ProcessEventMessage(new HardwareEventMessage {
            ObjectID = cctvCamera.ID,
            CompanyID = CompanyID,
            StateValueID = new AuditState(AuditState.ValueIDs.CCTVReconnect)
        });
    }
}
