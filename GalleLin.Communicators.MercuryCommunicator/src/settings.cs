using System;
using Microsoft.Extensions.Logging;

namespace GalleLin.Communicators.MercuryCommunicator
{
    public static class Settings
    {
        public static class DeviceSpecification
        {
            public const short MaxSIOs                  =    32;
            public const short MaxMonitorPoints         =   128;
            public const short MaxControlPoints         =   512;
            public const short MaxAccessControlReaders  =    64;
            public const short MaxAccessLevels          =   255;
            public const short MaxTriggers              =   128;
            public const short MaxProcedures            =   128;
            /// <summary>
            /// Not const, unlike its neighbours, so its value can be changed while the program
            /// runs.
            /// </summary>
            public static short MaxTimePeriods          =   128;
        }

        public static class CardHolder
        {
            public const short MaxPinStd        =    8;
            public const short MaxPinExtd       =   15;
            public const short MaxAccessLevelStd=    6;
            public const short MaxAccessLevelExtd=  32;
            public const short MaxAcrPerScp     =   64;
        }

        public static class CreateScp
        {
            public const int PollDelay = 1000;  // milliseconds
            public const int TcpIpRetryInterval = 20000;  //ms
            public const int ScpReplyTimeout = 800;  //ms
            public const int OfflineTime = 10000;  //ms
        }

        public static class Holiday
        {
            public const int List1  =   10;
            public const int List2  =   11;
            public const int List3  =   12;
            public const int List4  =   13;
        }

        public static class Reader
        {
            public const short MaxCardFormats= 8;
        }

        public static class System
        {
            public const short MaxChannels              =  128;
            public const short MaxSCPs                  =  128;
            /// <summary>
            /// 16384 fits in a short, whose maximum is 32767.
            /// </summary>
            public const short MaxSCPId                 =  16384;
            public const short MaxACRPerScp             =   64;
            public const short MaxFloorsPerAcr          =  128;
            /// <summary>
            /// Typed short even though the value is 256, so it cannot be stored in a single byte.
            /// </summary>
            public const short MaxElalvl                =  256;
            public const short MaxSizeAssetID           =   16;
            public const int   MaxDevices               =  512; // Mercury always can interact with
            public const int   MaxPwd                   =   15;
            public const int   CommString               =   32;
            public const int   MaxPwd1                  =   16;
            public const short MaxBio1                  =    9;
            public const short MaxBio2                  =  512;
            public const short MaxBio3                  =  348;
            public const short MaxArgLogged             =    4;  // Maximal count of arguments in the audit logged record
            public const short MaxMonitorGroupPerMPGroup= 128;
        }

        public static class TimePeriod
        {
            /// <summary>
            /// Matches the i1..i12 slots filled by TimePeriod._SetTimePeriod.
            /// </summary>
            public const int MaxIntervals = 12;
        }
    }

    /// <summary>
    /// Most of these flags are not currently in use, but reserved for future
    /// versions of the System controller software.
    /// </summary>
    [Flags]
    public enum ACRFlags : ushort
    {
        None = 0,              // 0x0000
        DCR = 0x0001,          // 0x0001
        CUL = 0x0002,          // 0x0002
        DRSS = 0x0004,         // 0x0004
        ALLUSED = 0x0008,      // 0x0008
        QEXIT = 0x0010,        // 0x0010
        FILTER = 0x0020,       // 0x0020
        TWOCARD = 0x0040,      // 0x0040
        SETMPR = 0x0080,       // 0x0080
        /// <summary>
        /// Has the same bit as SETMPR, so the two names cannot be told apart in a flags value.
        /// </summary>
        NOPIPE = 0x0080,       // 0x0080
        BIOVERIFY = 0x0100,    // 0x0100
        BIOENROLL = 0x0200,    // 0x0200
        HOST_CBG = 0x0400,     // 0x0400
        HOST_SFT = 0x0800,     // 0x0800
        CIPHER = 0x1000,       // 0x1000
        MODE_TRIG = 0x2000,    // 0x2000
        LOG_EARLY = 0x4000,    // 0x4000
        CNIF_WAIT = 0x08000    // 0x8000
    };

    /// <summary>
    /// These are effectively commands in Alien driver protocol.
    /// </summary>
    public enum ACRMode : short
    {
        None                = 0,
        Disable             = 1,    // reader fully disabled
        Unlock              = 2,    // drs valid for uloc_tmo seconds
        Locked              = 3,    // drs disabled, lock unchanged
        FacilityCode        = 4,    // user credential re is the supplied facility code
        CardOnly            = 5,    // user presents card  re: is mife_n, faccode & card#
        PINOnly             = 6,    // user enters PIN
        CardAndPIN          = 7,    // user must present valid card and enter PIN
        CardOrPIN           = 8,    // user must present either a valid card or PIN
        /// <summary>
        /// Commands 16 to 27 set or clear single ACRFlags bits in pairs, with the even value
        /// clearing and the odd value setting.
        /// </summary>
        DisableTwoCardMode  = 16,   // Clear ACRFlags.TWOCARD
        EnableTwoCardode    = 17,   // Set ACRFlags.TWOCARD
        DisableBIO_VERIFY   = 18,   // Clear ACRFlags.BIOVERIFY
        EnableBIO_VERIFY    = 19,   // Set ACRFlags.BIOVERIFY
        DisableBIO_ENROLL   = 20,   // Clear ACRFlags.BIOENROLL
        EnableBIO_ENROLL    = 21,   // Set ACRFlags.BIOENROLL
        DisableCIPHER       = 22,   // Clear ACRFlags.CIPHER
        EnableCIPHER        = 23,   // Set ACRFlags.CIPHER
        ClearACR_F_MODE_TRIG= 24,   // Clear ACRFlags.MODE_TRIG
        SetACR_F_MODE_TRIG  = 25,   // Set ACRFlags.MODE_TRIG
        ClearACR_FE_NO_ARQ  = 26,   // Clear ACRFlags.LOG_EARLY
        SetACR_FE_NO_ARQ    = 27,   // Set ACRFlags.LOG_EARLY
    }
}
