/*
 * Asks a device group which door modes it supports. The constructor fixes the PDU ID, and Build
 * writes only the group ID, encoded by _WriteID, as the payload.
 */
namespace PelvoMex.PDUs;

public class PDUGetSupportedDoorModesCommand : PDU
{
    public string DeviceGroupID { get; set; }

    public PDUGetSupportedDoorModesCommand()
    {
        this.PDUID = PDUID.GetSupportedDoorModesCommand;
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
