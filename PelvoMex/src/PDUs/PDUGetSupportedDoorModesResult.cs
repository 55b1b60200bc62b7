/*
 * Holds a device group's supported door modes and prints their count followed by one line per
 * mode.
 */
namespace PelvoMex.PDUs;

public class PDUGetSupportedDoorModesResult : PDU
{
    public string DeviceGroupID { get; set; }

    public LanlatoDoorMode[] DoorModes = Array.Empty<LanlatoDoorMode>();

    public override string ToString()
    {
        var sb = new System.Text.StringBuilder($"{PDUID}\r\n");
        sb.AppendLine($"{Indent}├ DeviceGroupID..: {this.DeviceGroupID}");
        // A null array is shown as 0, and the per-mode loop below is skipped.
        sb.AppendLine($"{Indent}└ DoorModes......: {this.DoorModes?.Length ?? 0}");
        if (this.DoorModes != null && this.DoorModes.Any())
            foreach (var dm in this.DoorModes)
                sb.AppendLine($"{Indent}{IndSm}├ {dm}");
        return sb.ToString();
    }

}
