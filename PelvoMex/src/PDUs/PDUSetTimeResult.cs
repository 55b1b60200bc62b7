/*
 * Holds a device's result status for a set-time command and prints it with the DeviceID shown as
 * hex. It defines no Build.
 */
namespace PelvoMex.PDUs;

public class PDUSetTimeResult : PDU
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
        sb.AppendLine($"{Indent}├ DeviceID..: {this.Device}");
        sb.AppendLine($"{Indent}└ Result....: {this.Result}");
        return sb.ToString();
    }
}
