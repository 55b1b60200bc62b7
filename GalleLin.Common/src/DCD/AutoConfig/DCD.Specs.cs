/*
 * Declares byte-backed board and distribution modes and an Int32 device type; each NotSet member
 * is 0xFF, which is 255, the largest byte value and outside the 0–4 and 0–1 ranges of the real
 * modes.
 */
using System;
using System.ComponentModel;

namespace GalleLin.Common.DCD.AutoConfig
{
    public enum BoardModeEnum : byte
    {
        [Description("Site and two Doors")]
        SiteAndDoors = 0,
        [Description("Site and one Door")]
        SiteAndDoor = 1,
        [Description("Site")]
        SiteOnly = 2,
        [Description("Two Doors")]
        Doors = 3,
        [Description("One Door")]
        Door = 4,
        [Description("Not Set")]
        NotSet = 0x0FF,
    }
    public enum DistributionModeEnum : byte
    {
        Normal = 0x00,
        Distribution = 0x01,
        [Description("Not Set")]
        NotSet = 0x0FF
    }
    public enum DeviceTypeEnum : Int32
    {
        SCU = 0,
        DCD = 1,
        RCD = 2,
        ECU = 3
    }
}
