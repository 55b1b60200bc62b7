// Stand-in for the Dahua NetSDK C# wrapper (NetSDKCS.NETClient and its delegates): the calls
// GalleLin.ExTasks.Dahua.DahuaHelper makes. As the SDK, it keeps the sessions, subscriptions and file transfers by
// handle and passes each call to the camera (DahuaNetSDK.TrafficCamera) at the address logged in
// to; GetLastError tells why the last call failed.
using DahuaNetSDK;

namespace NetSDKCS
{
    public delegate void fDisConnectCallBack(IntPtr lLoginID, IntPtr pchDVRIP, int nDVRPort, IntPtr dwUser);

    public delegate void fHaveReConnectCallBack(IntPtr lLoginID, IntPtr pchDVRIP, int nDVRPort, IntPtr dwUser);

    public delegate int fAnalyzerDataCallBack(IntPtr lAnalyzerHandle, uint dwEventType, IntPtr pEventInfo, IntPtr pBuffer, uint dwBufSize, IntPtr dwUser, int nSequence, IntPtr reserved);

    public delegate void fTransFileCallBack(IntPtr lHandle, int nTransType, int nState, int nSendSize, int nTotalSize, IntPtr dwUser);

    public static class NETClient
    {
        private const string HandleIsInvalid = "Handle is invalid";

        private static readonly object sync = new object();
        private static readonly Dictionary<string, TrafficCamera> cameras = new Dictionary<string, TrafficCamera>();
        private static readonly Dictionary<IntPtr, TrafficCamera> logins = new Dictionary<IntPtr, TrafficCamera>();
        private static readonly Dictionary<IntPtr, (TrafficCamera Camera, NET_DEV_BLACKWHITE_LIST_INFO Info, fTransFileCallBack? Callback, IntPtr User)> transfers = new();
        private static long lastHandle;
        private static string lastError = string.Empty;

        internal static void Attach(TrafficCamera camera)
        {
            lock (sync)
                cameras[camera.IPAddress + ":" + camera.Port] = camera;
        }

        internal static void Detach(TrafficCamera camera)
        {
            lock (sync)
            {
                cameras.Remove(camera.IPAddress + ":" + camera.Port);
                foreach (var login in logins.Where(x => x.Value == camera).ToList())
                    logins.Remove(login.Key);
            }
        }

        private static IntPtr NewHandle() => new IntPtr(Interlocked.Increment(ref lastHandle));

        private static TrafficCamera? Session(IntPtr lLoginID)
        {
            lock (sync)
            {
                if (logins.TryGetValue(lLoginID, out var camera))
                    return camera;
                lastError = HandleIsInvalid;
                return null;
            }
        }

        /// <summary>
        /// The disconnect callback and user value are ignored, so no disconnect is ever reported,
        /// unlike the SDK, which calls the callback when a device connection drops.
        /// </summary>
        public static bool Init(fDisConnectCallBack cbDisConnect, IntPtr dwUser)
        {
            lastError = string.Empty;
            return true;
        }

        /// <summary>
        /// Empty body: no reconnect callback is ever made, unlike the SDK, which calls it once a
        /// lost device connection is restored.
        /// </summary>
        public static void SetAutoReconnect(fHaveReConnectCallBack cbAutoConnect, IntPtr dwUser)
        {
        }

        /// <summary>
        /// As the SDK's cleanup: every session of the process ends, with its subscriptions.
        /// </summary>
        public static void Cleanup()
        {
            lock (sync)
            {
                foreach (var camera in logins.Values.Distinct())
                    camera.Unsubscribe(null);
                logins.Clear();
                transfers.Clear();
            }
        }

        public static string GetLastError()
        {
            return lastError;
        }

        /// <summary>
        /// The device-info argument is left untouched and the capability type and parameter are
        /// ignored, unlike the SDK, which fills in the device info on a successful login.
        /// </summary>
        public static IntPtr LoginWithHighLevelSecurity(string pchDVRIP, ushort wDVRPort, string pchUserName, string pchPassword, EM_LOGIN_SPAC_CAP_TYPE emSpecCap, IntPtr pCapParam, ref NET_DEVICEINFO_Ex deviceInfo)
        {
            lock (sync)
            {
                if (!cameras.TryGetValue(pchDVRIP + ":" + wDVRPort, out var camera))
                {
                    lastError = "Network error";
                    return IntPtr.Zero;
                }
                if (!camera.Accepts(pchUserName, pchPassword))
                {
                    lastError = "Password error";
                    return IntPtr.Zero;
                }
                var login = NewHandle();
                logins[login] = camera;
                return login;
            }
        }

        public static bool Logout(IntPtr lLoginID)
        {
            var camera = Session(lLoginID);
            lock (sync)
                logins.Remove(lLoginID);
            return camera != null;
        }

        /// <summary>
        /// The wait time is ignored here, while the SDK waits up to it for the device's answer.
        /// </summary>
        public static bool GetNewDevConfig(IntPtr lLoginID, int lChannel, string strCommand, ref object obj, Type typeName, int waittime)
        {
            var camera = Session(lLoginID);
            if (camera == null)
                return false;
            var config = camera.GetConfig(strCommand);
            if (config == null || config.GetType() != typeName)
            {
                lastError = "Not supported";
                return false;
            }
            obj = config;
            return true;
        }

        /// <summary>
        /// bNeedPicFile is ignored here, unlike the SDK, where it decides whether picture data
        /// comes with the events.
        /// </summary>
        public static IntPtr RealLoadPicture(IntPtr lLoginID, int nChannelID, uint dwAlarmType, bool bNeedPicFile, fAnalyzerDataCallBack cbAnalyzerData, IntPtr dwUser, IntPtr reserved)
        {
            var camera = Session(lLoginID);
            if (camera == null)
                return IntPtr.Zero;
            if (nChannelID != 0)
            {
                lastError = "Invalid channel";
                return IntPtr.Zero;
            }
            var handle = NewHandle();
            camera.Subscribe(handle, dwAlarmType, cbAnalyzerData, dwUser);
            return handle;
        }

        public static bool StopLoadPic(IntPtr lAnalyzerHandle)
        {
            lock (sync)
            {
                if (cameras.Values.Any(camera => camera.Unsubscribe(lAnalyzerHandle)))
                    return true;
                lastError = HandleIsInvalid;
                return false;
            }
        }

        /// <summary>
        /// Black/white-list upload in the SDK's steps: START names the file and gives the transfer
        /// handle, SEND moves the file to the camera (progress and the end, send size -1, come through
        /// the callback on an SDK thread), STOP closes the transfer.
        /// </summary>
        public static IntPtr FileTransmit(IntPtr lLoginID, EM_FIELTRANSMIT_TYPE nTransType, object? szInBuf, fTransFileCallBack? cbTransFile, IntPtr dwUserData, int waittime)
        {
            var camera = Session(lLoginID);
            if (camera == null)
                return IntPtr.Zero;
            lock (sync)
            {
                switch (nTransType)
                {
                    case EM_FIELTRANSMIT_TYPE.BLACKWHITETRANS_START when szInBuf is NET_DEV_BLACKWHITE_LIST_INFO info:
                        if (!File.Exists(info.szFile))
                        {
                            lastError = "Open file failed";
                            return IntPtr.Zero;
                        }
                        var handle = NewHandle();
                        transfers[handle] = (camera, info, cbTransFile, dwUserData);
                        return handle;
                    case EM_FIELTRANSMIT_TYPE.BLACKWHITETRANS_SEND when szInBuf is IntPtr send && transfers.TryGetValue(send, out var transfer):
                        var data = File.ReadAllBytes(transfer.Info.szFile);
                        transfer.Camera.LoadList(data, transfer.Info.byFileType, transfer.Info.byAction);
                        Task.Run(() =>
                        {
                            transfer.Callback?.Invoke(send, (int)nTransType, 0, data.Length, data.Length, transfer.User);
                            transfer.Callback?.Invoke(send, (int)nTransType, 0, -1, data.Length, transfer.User);
                        });
                        return send;
                    case EM_FIELTRANSMIT_TYPE.BLACKWHITETRANS_STOP when szInBuf is IntPtr stop && transfers.Remove(stop):
                        return stop;
                    default:
                        lastError = nTransType == EM_FIELTRANSMIT_TYPE.BLACKWHITETRANS_START ? "Invalid parameter" : HandleIsInvalid;
                        return IntPtr.Zero;
                }
            }
        }
    }
}
