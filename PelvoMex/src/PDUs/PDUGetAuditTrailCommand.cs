/*
 * Builds a request for audit-trail entries from a device named by its raw DeviceID bytes, starting
 * at a sequence number, and renders it as an indented text tree. The constructor fixes the PDU ID,
 * and Build hands the payload to the base Build in wire order.
 */
namespace PelvoMex.PDUs;

public class PDUGetAuditTrailCommand : PDU
{
    public string Device
    {
        get => BitConverter.ToString(this.DeviceID).Replace("-", "");
        set => this.DeviceID = StringToByteArray(value);
    }

    public byte[] DeviceID { get; set; } = Array.Empty<byte>();

    public int SequenceNumber { get; set; }

    public ReadSequence ReadSequence { get; set; } = ReadSequence.START_NEW_READ_SEQUENCE;

    public PDUGetAuditTrailCommand()
    {
        this.PDUID = PDUID.GetAuditTrailCommand;
    }

    public override void Build()
    {
        base.Build((r) =>
        {
            r.AddRange(this.DeviceID);
            r.AddRange(this._WriteUintVar(this.SequenceNumber));
            // A fixed zero byte sits between the sequence number and ReadSequence. Dropping it
            // would shift the read-sequence byte.
            r.Add((byte)0);
            r.Add((byte)this.ReadSequence);
        });
    }

    public override string ToString()
    {
        var sb = new System.Text.StringBuilder($"{PDUID}\r\n");
        sb.AppendLine($"{Indent}├ Device..........: {this.Device}");
        sb.AppendLine($"{Indent}├ SequenceNumber..: {this.SequenceNumber}");
        sb.AppendLine($"{Indent}└ ReadSequence....: {this.ReadSequence}");
        return sb.ToString();
    }
}
