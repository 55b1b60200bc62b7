using System.Runtime.InteropServices;

namespace NetSDKCS;

/// <summary>
/// Pack = 4 aligns fields on 4-byte boundaries, so the layout must match the native struct.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct AV_CFG_DSTTime
{
    public int nStructSize;
    public int nYear;
    public int nMonth;
    public int nWeek;
    public int nDay;
    public int nHour;
    public int nMinute;
}

public struct CFG_CALIBRATE_INFO
{
    /// <summary>
    /// Marshalled inline as exactly 5 elements. The array must hold 5 entries when it is passed to
    /// native code.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
    public CFG_CALIBRATE_UNIT_INFO_ARRAY[] stuCalibrateUnitInfo;//The array of the calibrate unit info. Each unit is for particular focal length.
    public int nInfoNum;        // For further use.
};


public struct CFG_CALIBRATE_UNIT_INFO
{
    /// <summary>
    /// The units are decimetres, so 25 means 2.5 m.
    /// </summary>
    public uint nHeight;                //Height, unit: dm
    public uint nWidth;                 //Width, unit: dm
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    public float[] nPosition;           //Each array is for position of camera in x, y and z direction. Unit: dm
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public uint[] nLocation;            //Each array is for coordinate of this unit on host radar map. Unit: dm
    public uint nHFOV;                  //Horizontal FOV of camera
    public uint nVFOV;                  //Vertical FOV
};
