using System;
using System.Text;

namespace PelvoMex.PDUs
{
    /// <summary>
    /// This command sends the current state (pressed / not pressed) of the handle switch.
    /// </summary>
    public class PDUHandleState : PDU
    {
        /// <summary>
        /// Filled when a reply is decoded; there is no Build override, so this type is not meant to
        /// be sent.
        /// </summary>
        public String DeviceGroupID { get; set; }
        public HandleState State { get; set; }

        #region ToString
        public override string ToString()
        {
            var sb = new StringBuilder($"{PDUID}\r\n");

            sb.AppendLine($"{Indent}├ DeviceGroupID..: {DeviceGroupID}");
            sb.AppendLine($"{Indent}└ HandleState....: {State}");

            return sb.ToString();
        }
        #endregion
    }
}
