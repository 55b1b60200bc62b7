using System;
using System.Collections.Generic;
using System.Text;

namespace PelvoMex.PDUs
{
    /// <summary>
    /// 6.85.2. CMD Get door state
    ///
    /// Via this command, the current state (closed/open) of the door handler can be queried.
    /// </summary>
    public class PDUGetDoorStateCommand : PDU
    {
        /// <summary>
        /// Must be set before Build, since it is passed to Encoding.ASCII.GetBytes.
        /// </summary>
        public String DeviceGroupID { get; set; }

        public PDUGetDoorStateCommand() : base()
        {
            PDUID = PDUID.GetDoorStateCommand;
        }

        #region Serialize
        public override void Build()
        {
            // The body is only the length-prefixed ASCII group ID, same layout as the other
            // get-state commands.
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
