// Stand-in for the Dahua NetSDK C# wrapper's enums and structs that GalleLin.ExTasks.Dahua.DahuaHelper uses (only the
// members it reads or sets); the event structs are laid out for marshalling, as the SDK hands them
// over as pointers.
using System.Runtime.InteropServices;

namespace NetSDKCS
{
    public enum EM_LOGIN_SPAC_CAP_TYPE
    {
        TCP = 0,
    }

    public enum EM_EVENT_IVS_TYPE : uint
    {
        TRAFFICJUNCTION = 0x17,
    }

    public enum EM_FIELTRANSMIT_TYPE
    {
        BLACKWHITETRANS_START = 0x0003,
        BLACKWHITETRANS_SEND = 0x0004,
        BLACKWHITETRANS_STOP = 0x0005,
        BLACKWHITE_LOAD = 0x0006,
        BLACKWHITE_LOAD_STOP = 0x0007,
    }

    public enum EM_CFG_TIME_ZONE_TYPE
    {
        ZONE_0,
        ZONE_1,
        ZONE_2,
        ZONE_3,
        ZONE_4,
        ZONE_5,
        ZONE_6,
        ZONE_7,
        ZONE_8,
        ZONE_9,
        ZONE_10,
        ZONE_11,
        ZONE_12,
        ZONE_13,
        ZONE_14,
        ZONE_15,
        ZONE_16,
        ZONE_17,
        ZONE_18,
        ZONE_19,
        ZONE_20,
        ZONE_21,
        ZONE_22,
        ZONE_23,
        ZONE_24,
        ZONE_25,
        ZONE_26,
        ZONE_27,
        ZONE_28,
        ZONE_29,
        ZONE_30,
        ZONE_31,
        ZONE_32,
        ZONE_33,
        ZONE_34,
        ZONE_35,
        ZONE_36,
        ZONE_37,
        ZONE_38,
        ZONE_39,
    }

    /// <summary>
    /// This stub's struct has no fields, unlike the SDK's NET_DEVICEINFO_Ex, which carries the
    /// device's serial number, port counts and other login details.
    /// </summary>
    public struct NET_DEVICEINFO_Ex
    {
    }

    public struct NET_CFG_NTP_INFO
    {
        public EM_CFG_TIME_ZONE_TYPE emTimeZoneType;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_TIME_EX
    {
        public uint dwYear;
        public uint dwMonth;
        public uint dwDay;
        public uint dwHour;
        public uint dwMinute;
        public uint dwSecond;
        public uint dwMillisecond;

        public DateTime ToDateTime()
        {
            return new DateTime((int)dwYear, (int)dwMonth, (int)dwDay, (int)dwHour, (int)dwMinute, (int)dwSecond, (int)dwMillisecond);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_TRAFFICCAR_INFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szPlateNumber;
    }

    /// <summary>
    /// This stub holds only the time and car fields, while the SDK's struct has many more (channel,
    /// event name and others) ahead of them, so this layout does not match the memory the SDK
    /// points to.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DEV_EVENT_TRAFFICJUNCTION_INFO
    {
        public NET_TIME_EX UTC;
        public NET_TRAFFICCAR_INFO stTrafficCar;
    }

    public struct NET_DEV_BLACKWHITE_LIST_INFO
    {
        public string szFile;
        public byte byFileType;
        public byte byAction;
    }
}
