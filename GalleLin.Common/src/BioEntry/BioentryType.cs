/*
 * Device and scanner model codes with explicit values: devices use 0 to 11, UFS scanners 1001 to
 * 1004, and DS scanners 12 to 15.
 */
namespace GalleLin.Common.BioEntry {
    public enum BioentryType {
        BS_DEVICE_BIOSTATION = 0,
        BS_DEVICE_BIOSTATION_ENC = 1,
        /// <summary>
        /// Shares value 1 with BS_DEVICE_BIOSTATION_ENC, so turning 1 back into a name may give
        /// either member.
        /// </summary>
        BS_DEVICE_Bioentry_PLUS = 1,
        BS_DEVICE_BIOLITE = 2,
        BS_DEVICE_XPASS = 3,
        BS_DEVICE_DSTATION = 4,
        BS_DEVICE_XSTATION = 5,
        BS_DEVICE_BIOSTATION2 = 6,
        BS_DEVICE_XPASS_SLIM = 7,
        BS_DEVICE_SECUREIO = 8,
        BS_DEVICE_LIFTIO = 9,
        BS_DEVICE_FSTATION = 10,
        BS_DEVICE_Bioentry_W = 11,

        UFS_SCANNER_TYPE_SFR200 = 1001,
        UFS_SCANNER_TYPE_SFR300 = 1002,
        UFS_SCANNER_TYPE_SFR300v2 = 1003,
        UFS_SCANNER_TYPE_SFR500 = 1004,
        UFS_SCANNER_TYPE_OFFSET = 1000 - 1989,

        DS_SCANNER_TYPE_SFR200 = 12,
        DS_SCANNER_TYPE_SFR300 = 13,
        DS_SCANNER_TYPE_SFR300v2 = 14,
        DS_SCANNER_TYPE_SFR500 = 15
    }
}
