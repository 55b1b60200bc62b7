using System;
using System.Collections.Generic;
using System.Text;

namespace PelvoMex.PDUs
{
    #region 6.88.2. CMD Open or close door
    // Via this command, doors can be unlocked or locked.
    #endregion


    public class PDUDoorOpeningCommand : PDU
    {
        public String DeviceGroupID { get; set; }

        #region 6.88.2.1 Data part of PDU
        // Element Length Value (variable length coded 
        // with UINTVAR)
        /// <summary>
        /// Open door
        /// Type ................... boolean
        /// </summary>
        public bool Open { get; set; } = true;

        /// <summary>
        /// Standard door opening indication 
        /// Type ................... boolean
        /// </summary>
        public bool StandardIndication { get; set; } = true;

        /// <summary>
        /// Time duration of a time span duration in seconds 
        /// Type ................... UINTVAR
        /// </summary>
        public Timing Duration { get; set; } = new Timing();

        #endregion

        public PDUDoorOpeningCommand() : base()
        {
            PDUID = PDUID.DoorOpeningCommand;
        }

        public override void Build()
        {
            // Field order is the wire order: group ID, open flag, indication flag, duration mode
            // byte, duration time as UINTVAR.
            Build(r =>
            {
                r.AddRange(_WriteID(DeviceGroupID));
                // Booleans go out as 0xFF or 0x00.
                r.Add(_WriteBoolean(Open));
                r.Add(_WriteBoolean(StandardIndication));
                r.Add(_WriteEnum(Duration.Mode));
                r.AddRange(_WriteUintVar(Duration.Time));
            });
        }

        #region ToString
        public override string ToString()
        {
            var sb = new StringBuilder($"{PDUID}\r\n");

            sb.AppendLine($"{Indent}├ DeviceGroupID.......: {DeviceGroupID}");
            sb.AppendLine($"{Indent}├ Open................: {Open}");
            sb.AppendLine($"{Indent}├ StandardIndication..: {StandardIndication}");
            sb.AppendLine($"{Indent}└ Duration:");
            sb.AppendLine($"{Indent}{IndSm}├ Mode: {Duration.Mode}");
            sb.AppendLine($"{Indent}{IndSm}└ Time: {Duration.Time}");

            return sb.ToString();
        }
        #endregion
    }
}
