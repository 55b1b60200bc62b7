using System;

namespace PelvoMex.PDUs
{
    /// <summary>
    /// This command sends the current state of the door opening device (open/closed).
    /// </summary>
    public class PDUDoorState : PDU
    {
        /// <summary>
        /// Holds the decoded reply; no Build override, so this type is read-only in practice and
        /// shared by the result and notification.
        /// </summary>
        public String DeviceGroupID { get; set; }
        public LanlatoDoorState DoorState { get; set; }

        #region ToString
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder($"{PDUID}\r\n");

            sb.AppendLine($"{Indent}├ DeviceGroupID..: {DeviceGroupID}");
            sb.AppendLine($"{Indent}└ DoorState......: {DoorState}");

            return sb.ToString();
        }
        #endregion
    }
}
