using System;
using System.Collections.Generic;
using System.Text;

namespace PelvoMex.PDUs
{
    /// <summary>
    /// This command queries the current settings of the normal access mode and the override function of the device group.
    /// </summary>
    public class PDUGetDoorModeCommand : PDU
    {
        /// <summary>
        /// Must be set before Build; it is ASCII-encoded, so non-ASCII characters are not kept as
        /// written.
        /// </summary>
        public String DeviceGroupID { get; set; }

        public PDUGetDoorModeCommand() : base()
        {
            PDUID = PDUID.GetDoorModeCommand;
        }

        #region Serialize
        public override void Build()
        {
            // The body carries only the device group ID, written as a UINTVAR byte length followed
            // by its ASCII bytes.
            Build(r =>
            {
                r.AddRange(_WriteID(DeviceGroupID));
            });
        }
        #endregion

        #region Deserialize

        #endregion

        #region ToString
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder($"{PDUID}\r\n");

            sb.AppendLine($"{Indent}└ DeviceGroupID..: {this.DeviceGroupID}");

            return sb.ToString();
        }
        #endregion
    }
}
