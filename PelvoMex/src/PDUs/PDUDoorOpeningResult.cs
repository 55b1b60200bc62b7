/*
 * Holds the device group ID and Status of a door opening result. It has no Build override, so the
 * values are filled in from outside, and ToString prints both.
 */
using System;
using System.Text;

namespace PelvoMex.PDUs
{
    public class PDUDoorOpeningResult : PDU
    {
        public String DeviceGroupID { get; set; }

        /// <summary>
        /// Result of CMD Open or close door 
        /// Type ................... enumeration
        /// </summary>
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
