/*
 * Asks a device group to show one or more indications on a door side for a set time. Build writes,
 * in order, the group ID, the side, a count of indications followed by one byte each, and then the
 * timing mode and time.
 */
namespace PelvoMex.PDUs;

public class PDUIndicationCommand : PDU
{
    public string DeviceGroupID { get; set; }

    public LanlatoDoorSide DoorSide { get; set; }

    public Indication[] Indications { get; set; } = Array.Empty<Indication>();

    /// <summary>
    /// Starts as a new Timing, so Build can read Mode and Time without a null check.
    /// </summary>
    public Timing IndicationTime { get; set; } = new Timing();

    public PDUIndicationCommand()
    {
        this.PDUID = PDUID.IndicationCommand;
    }

    public override void Build()
    {
        this.Build((r) =>
        {
            r.AddRange(this._WriteID(this.DeviceGroupID));
            r.Add(this._WriteEnum(this.DoorSide));

            // A null or empty Indications writes a count of 0 and no indication bytes. For
            // example, GRANTED and BACKLIGHT write count 2, then bytes 3 and 5.
            r.AddRange(this._WriteUintVar(this.Indications?.Length ?? 0));
            if (this.Indications != null && this.Indications.Any())
                foreach (var ind in this.Indications)
                    r.Add((byte)ind);
            r.Add(this._WriteEnum(this.IndicationTime.Mode));
            r.AddRange(this._WriteUintVar(this.IndicationTime.Time));
        });
    }

    public override string ToString()
    {
        var sb = new System.Text.StringBuilder($"{PDUID}\r\n");
        sb.AppendLine($"{Indent}├ DeviceGroupID..: {this.DeviceGroupID}");
        sb.AppendLine($"{Indent}├ DoorSide.......: {this.DoorSide}");
        if (this.Indications != null && this.Indications.Any())
            sb.AppendLine($"{Indent}├ Indications....: {String.Join(";", this.Indications)}");
        else
            sb.AppendLine($"{Indent}├ Indications....: <Empty>");
        sb.AppendLine($"{Indent}└ IndicationTime:");
        sb.AppendLine($"{Indent}{IndSm}├ Mode: {this.IndicationTime.Mode}");
        sb.AppendLine($"{Indent}{IndSm}└ Time: {this.IndicationTime.Time}");
        return sb.ToString();
    }
}
