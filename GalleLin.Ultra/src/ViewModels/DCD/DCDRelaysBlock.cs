/*
 * Copies a door's relay settings into a separate editable object and back again. GetDCDRelaysBlock
 * builds a block from a DCDDoor field by field, and the window edits that copy. UpdateDoor then
 * writes every field back onto a door and marks the door changed. Edits therefore reach the door
 * only when UpdateDoor is called.
 */
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Common.DCD;

namespace GalleLin.Ultra.ViewModels.DCD;

/// <summary>
/// The relay settings of a door, edited in the DoorRelays window.
/// </summary>
public class DCDRelaysBlock : BaseClass
{
    public FirstRelayMode FirstRelayMode { get; set; }
    public int FirstRelayActivationTimePeriod { get; set; }
    /// <summary>
    /// Read from and written to the door's FirstRelayActiveSeconds under a swapped name; as a byte
    /// it holds 0 to 255 seconds.
    /// </summary>
    public byte FirstRelaySecondsActive { get; set; }
    public bool RexActiveFirstRelay { get; set; }
    public bool ToggleMode { get; set; }
    public int ToggleTimePeriod { get; set; }
    public SecondRelayMode SecondRelayMode { get; set; }
    public int SecondRelayActivationTimePeriod { get; set; }
    /// <summary>
    /// Read from and written to the door's SecondRelayActiveSeconds under a swapped name; as a byte
    /// it holds 0 to 255.
    /// </summary>
    public byte SecondRelaySecondsActive { get; set; }
    public bool AllowSecondRelay { get; set; }
    public bool SendRequestToExit { get; set; }
    public int SendRequestToExitTimePeriod { get; set; }
    public ShuntType ShuntType { get; set; }
    /// <summary>
    /// Comma-separated identificators of the alarms that activate the relay (0: door ajar)
    /// </summary>
    public string ActiveForAlarm { get; set; } = string.Empty;

    /// <summary>
    /// Builds a detached copy, so later edits to the block leave the door untouched until
    /// UpdateDoor runs. The string.Empty default of ActiveForAlarm is replaced by the door's value,
    /// null included.
    /// </summary>
    public static DCDRelaysBlock GetDCDRelaysBlock(DCDDoor door)
    {
        return new DCDRelaysBlock
        {
            FirstRelayMode = door.FirstRelayMode,
            FirstRelayActivationTimePeriod = door.FirstRelayActivationTimePeriod,
            FirstRelaySecondsActive = door.FirstRelayActiveSeconds,
            RexActiveFirstRelay = door.RexActiveFirstRelay,
            ToggleMode = door.ToggleMode,
            ToggleTimePeriod = door.ToggleTimePeriod,
            SecondRelayMode = door.SecondRelayMode,
            SecondRelayActivationTimePeriod = door.SecondRelayActivationTimePeriod,
            SecondRelaySecondsActive = door.SecondRelayActiveSeconds,
            AllowSecondRelay = door.AllowSecondRelay,
            SendRequestToExit = door.SendRequestToExit,
            SendRequestToExitTimePeriod = door.SendRequestToExitTimePeriod,
            ShuntType = door.ShuntType,
            ActiveForAlarm = door.ActiveForAlarm,
        };
    }

    /// <summary>
    /// Overwrites all fourteen relay fields of the given door with the block's values, whether or
    /// not they differ.
    /// </summary>
    public void UpdateDoor(DCDDoor door)
    {
        door.FirstRelayMode = FirstRelayMode;
        door.FirstRelayActivationTimePeriod = FirstRelayActivationTimePeriod;
        door.FirstRelayActiveSeconds = FirstRelaySecondsActive;
        door.RexActiveFirstRelay = RexActiveFirstRelay;
        door.ToggleMode = ToggleMode;
        door.ToggleTimePeriod = ToggleTimePeriod;
        door.SecondRelayMode = SecondRelayMode;
        door.SecondRelayActivationTimePeriod = SecondRelayActivationTimePeriod;
        door.SecondRelayActiveSeconds = SecondRelaySecondsActive;
        door.AllowSecondRelay = AllowSecondRelay;
        door.SendRequestToExit = SendRequestToExit;
        door.SendRequestToExitTimePeriod = SendRequestToExitTimePeriod;
        door.ShuntType = ShuntType;
        door.ActiveForAlarm = ActiveForAlarm;
        // Flags the door as edited even when every value equals what it held before, so any call
        // marks it changed.
        door.HasChanges = true;
    }
}
