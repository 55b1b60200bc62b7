/*
 * Holds a device's clock reading as seconds since 2000-01-01 UTC, plus a raw time-zone value. It
 * derives UTC and local DateTime views from that count.
 */
namespace PelvoMex.PDUs;

public class PDUGetTimeResult : PDU
{
    public string Device
    {
        get => BitConverter.ToString(this.DeviceID).Replace("-", "");
        set => this.DeviceID = StringToByteArray(value);
    }

    public byte[] DeviceID { get; set; } = Array.Empty<byte>();

    public long Time { get; set; }

    /// <summary>
    /// E.g. Time 86400 gives 2000-01-02 00:00:00 UTC.
    /// </summary>
    public DateTime TimeUTC => new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(this.Time);

    /// <summary>
    /// Converts with this machine's time zone; the TimeZone property plays no part.
    /// </summary>
    public DateTime TimeLocal => this.TimeUTC.ToLocalTime();

    public short TimeZone { get; set; }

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
