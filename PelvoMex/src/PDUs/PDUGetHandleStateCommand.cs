using System;
using System.Collections.Generic;
using System.Text;

namespace PelvoMex.PDUs
{
    /// <summary>
    /// 6.86.2. CMD Get handle state :
    /// Via this command, the current state (pressed / not pressed) of the handle switch can
    /// be queried. In case of a device group with several subdevices the server will answer
    /// for each subdevice with its handle state.
    /// </summary>
    public class PDUGetHandleStateCommand : PDU
    {
        /// <summary>
        /// Must be set before Build, since it is passed to Encoding.ASCII.GetBytes.
        /// </summary>
        public String DeviceGroupID { get; set; }

        public PDUGetHandleStateCommand() : base()
        {
            PDUID = PDUID.GetHandleStateCommand;
        }

        #region Serialize
        public override void Build()
        {
            // The body is only the length-prefixed ASCII group ID; a group with several subdevices
            // may answer with one reply per subdevice.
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
