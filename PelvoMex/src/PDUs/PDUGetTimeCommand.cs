/*
 * Requests a device's clock. The constructor fixes the PDU ID, and Build sends the DeviceID bytes
 * unaltered as the whole payload.
 */
namespace PelvoMex.PDUs;

public class PDUGetTimeCommand : PDU
{
    public string Device
    {
        // Shows the bytes as hex with dashes removed, e.g. 0x01, 0xAB becomes "01AB".
        get => BitConverter.ToString(this.DeviceID).Replace("-", "");
        set => this.DeviceID = StringToByteArray(value);
    }

    public byte[] DeviceID { get; set; } = Array.Empty<byte>();

    public PDUGetTimeCommand()
    {
        this.PDUID = PDUID.GetTimeCommand;
    }

    public override void Build()
    {
        this.Build((r) =>
        {
            r.AddRange(this.DeviceID);
        });
    }

    public override string ToString()
    {
        var sb = new System.Text.StringBuilder($"{PDUID}\r\n");
        sb.AppendLine($"{Indent}└ DeviceID.......: {this.Device}");
        return sb.ToString();
    }
}
