/*
 * Holds a device's result status for an audit-trail request and formats it. It has no Build and no
 * constructor, so it adds no encoding and does not set PDUID itself.
 */
namespace PelvoMex.PDUs;

public class PDUGetAuditTrailResult : PDU
{
    public string Device
    {
        get => BitConverter.ToString(this.DeviceID).Replace("-", "");
        set => this.DeviceID = StringToByteArray(value);
    }

    public byte[] DeviceID { get; set; } = Array.Empty<byte>();

    public Status Result { get; set; }

    public override string ToString()
    {
        var sb = new System.Text.StringBuilder($"{PDUID}\r\n");
        sb.AppendLine($"{Indent}├ Device..: {Device}");
        sb.AppendLine($"{Indent}└ Result..: {Result}");
        return sb.ToString();
    }
}
