/*
 * Report row for one output: name, RCD name and address, relay mode, time period settings, and
 * status fields.
 */
using GalleLin.Common.DCD;

namespace GalleLin.DataProvider.Models.MillenniumNet.Reports;

public class OutputConfig
{
    public string Name { get; set; }
    public string RCDName { get; set; }
    public byte Address { get; set; }
    public RcdRelayMode Mode { get; set; }
    public string TimePeriod { get; set; }
    public byte TimeValue { get; set; }
    public int Status { get; set; }
    public int OnlineStatus { get; set; }
    public string DependentDevices { get; set; }
    public string DependentDeviceStatus { get; set; }
    /// <summary>
    /// Lower-case status and statusTime are separate properties from Status, because C# names are
    /// case-sensitive.
    /// </summary>
    public string status { get; set; }
    public System.DateTime? statusTime { get; set; }
}
