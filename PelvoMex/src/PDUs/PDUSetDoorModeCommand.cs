/*
 * Builds the command that sets a device group's door mode. The payload holds the group ID, the
 * mode, a timing made of a mode byte and a UINTVAR time, and an execution mode. Build writes them
 * in that fixed order, which need not match the order ToString uses.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PelvoMex.PDUs
{
    /// <summary>
    /// This command sets the normal access mode of the device group and its override function.
    /// </summary>
    public class PDUSetDoorModeCommand : PDU
    {
        public String DeviceGroupID { get; set; }

        public LanlatoDoorMode Mode { get; set; }

        /// <summary>
        /// A Timing is created by default, so Build can read Duration.Mode and Duration.Time
        /// without a null check unless the property is replaced with null.
        /// </summary>
        public Timing Duration { get; set; } = new Timing();

        public ExecuteMode Exec { get; set; }

        public PDUSetDoorModeCommand() : base()
        {
            PDUID = PDUID.SetDoorModeCommand;
        }

        #region Serialize
        public override void Build()
        {
            Build(r =>
            {
                // Field order on the wire: ID, Mode byte, Duration mode byte, UINTVAR time, Exec
                // byte.
                r.AddRange(_WriteID(DeviceGroupID));
                r.Add(_WriteEnum(Mode));
                r.Add(_WriteEnum(Duration.Mode));
                // The time is variable length, so the Exec byte's position depends on it; a time
                // of 200 takes two bytes, 0x81 0x48.
                r.AddRange(_WriteUintVar(Duration.Time));
                r.Add(_WriteEnum(Exec));

            });
        }
        #endregion

        #region Deserialize

        #endregion

        #region ToString
        public override string ToString()
        {
            var sb = new StringBuilder($"{PDUID}\r\n");

            sb.AppendLine($"{Indent}├ DeviceGroupID..: {DeviceGroupID}");
            sb.AppendLine($"{Indent}├ Mode...........: {Mode}");
            sb.AppendLine($"{Indent}├ Exec...........: {Exec}");
            sb.AppendLine($"{Indent}└ Duration:");
            sb.AppendLine($"{Indent}{IndSm}├ Mode: {Duration.Mode}");
            sb.AppendLine($"{Indent}{IndSm}└ Time: {Duration.Time}");

            return sb.ToString();
        }
        #endregion
    }
}
