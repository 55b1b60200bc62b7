/*
 * Holds a device group's tamper state and prints it. PDUTamperStateResult reuses these fields and
 * this format unchanged.
 */
namespace PelvoMex.PDUs;

public class PDUTamperState : PDU
{
    public string DeviceGroupID { get; set; }

    public TamperState State { get; set; }

    public override string ToString()
    {
        var sb = new System.Text.StringBuilder($"{PDUID}\r\n");
        sb.AppendLine($"{Indent}├ DeviceGroupID..: {this.DeviceGroupID}");
        sb.AppendLine($"{Indent}└ TamperState....: {this.State}");
        return sb.ToString();
    }
}
