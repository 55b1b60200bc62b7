using System;
using System.Text;

namespace PelvoMex.PDUs
{
    /// <summary>
    /// Result of the command that sets the normal access mode of the device group and its override function.
    /// </summary>
    public class PDUSetDoorModeResult : PDU
    {
        /// <summary>
        /// Only holds decoded values; this class has no Build override, so sending it writes just
        /// the length prefix and the PDU ID byte.
        /// </summary>
        public String DeviceGroupID { get; set; }

        public Status Result { get; set; }

        #region ToString
        public override string ToString()
        {
            var sb = new StringBuilder($"{PDUID}\r\n");

            sb.AppendLine($"{Indent}├ DeviceGroupID..: {DeviceGroupID}");
            sb.AppendLine($"{Indent}└ Result.........: {Result}");

            return sb.ToString();
        }
        #endregion
    }
}
