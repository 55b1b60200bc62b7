/*
 * Names lock features by number, with one member for each value from 0 to 51 and then a sparse run
 * up to 70. The enum sets no underlying type, so it is int, and it has no Flags attribute. Values
 * count up by one rather than doubling, so OR-ing members does not combine them: Card |
 * Fingerprint is 1 | 2 = 3, which reads back as WristStrap.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Locks
{
    public enum FeatureValue
    {
        /// <summary>
        /// Passcode is 0, so default(FeatureValue) reads as Passcode.
        /// </summary>
        Passcode = 0,
        Card = 1,
        Fingerprint = 2,
        WristStrap = 3,
        SupportAutoLockConfiguration = 4,
        SupportClearPasscode = 5,
        FirmwareUpgrade = 6,
        PasscodeManagement = 7,
        SupportLockCommand = 8,
        PasscodeVisibilityControl = 9,
        UnlockViaGateway = 10,
        FreezeAndUnfreezeLock = 11,
        CyclicPasscodes = 12,
        DoorSensor = 13,
        GatewayUnlockConfiguration = 14,
        VoicePromptsManagement = 15,
        NBIoT = 16,
        DiscardedBit = 17,
        SuperPasscodeQuery = 18,
        HotelCard = 19,
        NoClockChip = 20,
        NoUnlockViaAppWhenBluetoothNotBroadcasting = 21,
        PassageMode = 22,
        TurnOffAutoLockInPassageMode = 23,
        WirelessKeypad = 24,
        LightTimeConfiguration = 25,
        HotelCardBlacklist = 26,
        IDCard = 27,
        TamperAlertControl = 28,
        ResetButtonControl = 29,
        PrivacyLockControl = 30,
        UnusedBit = 31,
        DeadlockSupport = 32,
        ExceptionInPassageModeSupport = 33,
        CyclicCardAndFingerprintSupport = 34,
        PrivacyLockControlByApp = 35,
        OpenDirectionSetting = 36,
        FingerVeinSupport = 37,
        TelinkBluetoothChip = 38,
        NBIoTActivationConfiguration = 39,
        RecoveryOfCyclicPasscodeSupport = 40,
        WirelessKeyfobSupport = 41,
        AccessoryBatteryLevelQuery = 42,
        SoundVolumeAndLanguageConfiguration = 43,
        QRCodeSupport = 44,
        UnknownDoorSensorStatusSupport = 45,
        AutoUnlockInPassageModeSupport = 46,
        FingerprintViaGatewaySupport = 47,
        MiaxisFingerprintDataSupport = 48,
        SynoFingerprintDataSupport = 49,
        WirelessDoorSensorSupport = 50,
        AlertWhenDoorIsNotLockedSupport = 51,
        /// <summary>
        /// Numbers 52, 54, 57, 59, 61, 62, 64 to 66 and 68 have no member. Casting one of them
        /// gives an unnamed value whose ToString is just the digits.
        /// </summary>
        ThreeDFaceSupport = 53,
        CPUCardSupport = 55,
        WiFiSupport = 56,
        WiFiLockWithFixedIPAddressSupport = 58,
        IncompleteKeyboardPasscodeSupport = 60,
        DualCertificationSupport = 63,
        XmsiliconVisualIntercomSupport = 67,
        ZhiantecFaceModuleSupport = 69,
        PlamVeenSupport = 70
    }
}
