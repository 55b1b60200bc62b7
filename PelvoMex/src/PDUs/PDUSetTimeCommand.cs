/*
 * Sets a device's clock. Times are held as whole seconds since 2000-01-01 UTC, with UTC and local
 * DateTime views that convert to and from that count. Build writes the DeviceID bytes, the seconds
 * count and the 16-bit TimeZone, in that order.
 */
namespace PelvoMex.PDUs;

public class PDUSetTimeCommand : PDU
{
    public string Device
    {
        get => BitConverter.ToString(this.DeviceID).Replace("-", "");
        set => this.DeviceID = StringToByteArray(value);
    }

    public long Time { get; set; }

    public DateTime TimeUTC
    {
        get => new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(this.Time);
        // ToUniversalTime converts Local values and treats Unspecified ones as local. The cast
        // drops fractional seconds, so 2000-01-01 00:01:30.9 UTC stores 90.
        set => this.Time = (long)(value.ToUniversalTime() - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    public DateTime TimeLocal
    {
        get => this.TimeUTC.ToLocalTime();
        // Assigns through TimeUTC, whose setter does the conversion to UTC.
        set => this.TimeUTC = value;
    }

    public short TimeZone { get; set; }

    public byte[] DeviceID { get; set; } = Array.Empty<byte>();

    public PDUSetTimeCommand()
    {
        this.PDUID = PDUID.SetTimeCommand;
    }

    public override void Build()
    {
        this.Build((r) =>
        {
            r.AddRange(this.DeviceID);
            r.AddRange(this._WriteUintVar(this.Time));
            r.AddRange(this._WriteInt16(this.TimeZone));
        });
    }

    public override string ToString()
    {
        var sb = new System.Text.StringBuilder($"{PDUID}\r\n");
        sb.AppendLine($"{Indent}├ Device....: {this.Device}");
        sb.AppendLine($"{Indent}├ Time......: {this.Time}");
        sb.AppendLine($"{Indent}├ TimeUTC...: {this.TimeUTC}");
        sb.AppendLine($"{Indent}├ TimeLocal.: {this.TimeLocal}");
        sb.AppendLine($"{Indent}└ TimeZone..: {this.TimeZone}");
        return sb.ToString();
    }
}
