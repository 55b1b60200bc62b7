using System;
using System.Text;

namespace PelvoMex.PDUs
{
    /// <summary>
    /// This notification sends the current state (unlocked/locked) of the lock.
    /// </summary>
    public class PDULockState : PDU
    {
        /// <summary>
        /// Filled when a reply is decoded; no Build override, so this type only carries received
        /// state.
        /// </summary>
        public String DeviceGroupID { get; set; }
        public LockState State { get; set; }

        #region ToString
        public override string ToString()
        {
            var sb = new StringBuilder($"{PDUID}\r\n");

            sb.AppendLine($"{Indent}├ DeviceGroupID..: {DeviceGroupID}");
            sb.AppendLine($"{Indent}└ LockState......: {State}");

            return sb.ToString();
        }
        #endregion
    }
}
