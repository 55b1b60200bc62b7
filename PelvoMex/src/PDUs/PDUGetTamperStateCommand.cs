/*
 * Asks a device group for its tamper state. The constructor fixes the PDU ID, and Build writes
 * only the group ID through _WriteID.
 */
namespace PelvoMex.PDUs;

public class PDUGetTamperStateCommand : PDU
{
    public string DeviceGroupID { get; set; }

    public PDUGetTamperStateCommand()
    {
        this.PDUID = PDUID.GetTamperStateCommand;
    }

    public override void Build()
    {
        this.Build((r) =>
        {
            r.AddRange(this._WriteID(this.DeviceGroupID));
        });
    }

    public override string ToString()
    {
        var sb = new System.Text.StringBuilder($"{PDUID}\r\n");
        sb.AppendLine($"{Indent}└ DeviceGroupID..: {this.DeviceGroupID}");
        return sb.ToString();
    }
}
