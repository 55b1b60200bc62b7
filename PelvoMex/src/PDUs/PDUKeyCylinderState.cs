using System;
using System.Text;

namespace PelvoMex.PDUs
{
    /// <summary>
    /// As response to the client command GET_KEY_CYLINDER_STATE.
    ///
    /// This command sends the current state (activated / not activated) of the key cylinder.
    /// </summary>
    public class PDUKeyCylinderState : PDU
    {
        /// <summary>
        /// Filled when a reply is decoded; there is no Build override, so sending it writes only
        /// the length prefix and ID byte.
        /// </summary>
        public String DeviceGroupID { get; set; }
        public KeyCylinderState State { get; set; }

        #region ToString
        public override string ToString()
        {
            var sb = new StringBuilder($"{PDUID}\r\n");

            sb.AppendLine($"{Indent}├ DeviceGroupID.....: {DeviceGroupID}");
            sb.AppendLine($"{Indent}└ KeyCylinderState..: {State}");

            return sb.ToString();
        }
        #endregion
    }
}
