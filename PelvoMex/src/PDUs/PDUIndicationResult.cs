/*
 * Holds a device group's result status for an indication command and prints both fields. It
 * defines no Build.
 */
namespace PelvoMex.PDUs;

public class PDUIndicationResult : PDU
{
    public string DeviceGroupID { get; set; }

    public Status Result { get; set; }

    public override string ToString()
    {
        var sb = new System.Text.StringBuilder($"{PDUID}\r\n");
        sb.AppendLine($"{Indent}├ DeviceGroupID..: {this.DeviceGroupID}");
        sb.AppendLine($"{Indent}└ Result.........: {this.Result}");
        return sb.ToString();
    }
}
