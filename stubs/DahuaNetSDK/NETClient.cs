// Stand-in for the Dahua NetSDK C# wrapper (NetSDKCS.NETClient and its delegates): the calls
// 013 DahuaHelper makes. It acts plainly: Init/Cleanup succeed, no camera is reached, so a login
// returns IntPtr.Zero and GetLastError tells why.
namespace NetSDKCS
{
    public delegate void fDisConnectCallBack(IntPtr lLoginID, IntPtr pchDVRIP, int nDVRPort, IntPtr dwUser);

    public delegate void fHaveReConnectCallBack(IntPtr lLoginID, IntPtr pchDVRIP, int nDVRPort, IntPtr dwUser);

    public delegate int fAnalyzerDataCallBack(IntPtr lAnalyzerHandle, uint dwEventType, IntPtr pEventInfo, IntPtr pBuffer, uint dwBufSize, IntPtr dwUser, int nSequence, IntPtr reserved);

    public delegate void fTransFileCallBack(IntPtr lHandle, int nTransType, int nState, int nSendSize, int nTotalSize, IntPtr dwUser);

    public static class NETClient
    {
        private const string NoDevice = "No device reached";

        private static string lastError = string.Empty;

        public static bool Init(fDisConnectCallBack cbDisConnect, IntPtr dwUser)
        {
            lastError = string.Empty;
            return true;
        }

        public static void SetAutoReconnect(fHaveReConnectCallBack cbAutoConnect, IntPtr dwUser)
        {
        }

        public static void Cleanup()
        {
        }

        public static string GetLastError()
        {
            return lastError;
        }

        public static IntPtr LoginWithHighLevelSecurity(string pchDVRIP, ushort wDVRPort, string pchUserName, string pchPassword, EM_LOGIN_SPAC_CAP_TYPE emSpecCap, IntPtr pCapParam, ref NET_DEVICEINFO_Ex deviceInfo)
        {
            lastError = NoDevice;
            return IntPtr.Zero;
        }

        public static bool Logout(IntPtr lLoginID)
        {
            lastError = NoDevice;
            return false;
        }

        public static bool GetNewDevConfig(IntPtr lLoginID, int lChannel, string strCommand, ref object obj, Type typeName, int waittime)
        {
            lastError = NoDevice;
            return false;
        }

        public static IntPtr RealLoadPicture(IntPtr lLoginID, int nChannelID, uint dwAlarmType, bool bNeedPicFile, fAnalyzerDataCallBack cbAnalyzerData, IntPtr dwUser, IntPtr reserved)
        {
            lastError = NoDevice;
            return IntPtr.Zero;
        }

        public static bool StopLoadPic(IntPtr lAnalyzerHandle)
        {
            lastError = NoDevice;
            return false;
        }

        public static IntPtr FileTransmit(IntPtr lLoginID, EM_FIELTRANSMIT_TYPE nTransType, object? szInBuf, fTransFileCallBack? cbTransFile, IntPtr dwUserData, int waittime)
        {
            lastError = NoDevice;
            return IntPtr.Zero;
        }
    }
}
