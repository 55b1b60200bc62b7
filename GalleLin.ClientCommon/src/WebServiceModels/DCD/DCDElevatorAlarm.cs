/*
 * Holds one numbered alarm input of a DCD elevator. DCDElevator keeps these in Alarms and clones
 * each one in its Update.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD;

/// <summary>
/// An alarm input of a DCD elevator.
/// </summary>
public class DCDElevatorAlarm : BaseClass
{
    private byte number;
    public byte Number
    {
        get { return number; }
        set { Set(ref number, value); }
    }

    public string Description { get; set; }
    /// <summary>
    /// The ignore time period is referenced by ID only.
    /// </summary>
    public int IgnoreTimePeriodID { get; set; }
    public byte ShuntDelay { get; set; }
    public byte Priority { get; set; }
    public int TenantID { get; set; }

}
