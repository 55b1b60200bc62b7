/*
 * Carries a device's clock as seconds since 2000-01-01 UTC plus a raw TimeZone value. It offers
 * read-only UTC and local views and prints all of them.
 */
namespace PelvoMex.PDUs;

public class PDUTimeNotification : PDU
{
    public string Device
    {
        get => BitConverter.ToString(this.DeviceID).Replace("-", "");
        set => this.DeviceID = StringToByteArray(value);
    }

    public long Time { get; set; }

    /// <summary>
    /// E.g. Time 3600 yields 2000-01-01 01:00:00 UTC.
    /// </summary>
    public DateTime TimeUTC => new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(this.Time);

    /// <summary>
    /// Uses this machine's local zone, not the TimeZone property.
    /// </summary>
    public DateTime TimeLocal => this.TimeUTC.ToLocalTime();

    public short TimeZone { get; set; }

    public byte[] DeviceID { get; set; } = Array.Empty<byte>();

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
