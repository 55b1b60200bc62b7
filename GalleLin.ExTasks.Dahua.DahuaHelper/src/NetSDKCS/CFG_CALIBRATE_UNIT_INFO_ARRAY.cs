namespace NetSDKCS;

/// <summary>
/// The element type of CFG_CALIBRATE_INFO.stuCalibrateUnitInfo (a part of the Dahua NetSDK wrapper
/// missing beside NETSDK_ENUM.cs); none of its members is read here.
/// </summary>
public struct CFG_CALIBRATE_UNIT_INFO_ARRAY
{
}
