/*
 * Asks for the device list with an empty payload, so the frame is only the header and the PDUID
 * byte.
 */
using System;
using System.Text;

namespace PelvoMex.PDUs
{
    public class PDUDeviceListCommand : PDU
    {
        public PDUDeviceListCommand() : base()
        {
            PDUID = PDUID.GetDeviceListCommand;
        }

        #region Serialize
        public override void Build()
        {
            // The empty lambda gives Data 0x00 0x01 followed by the PDUID, so PDULength is 1.
            Build(r =>
            {
            });
        }
        #endregion

        #region Deserialize

        #endregion

        #region ToString
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder($"{PDUID}");

            return sb.ToString();
        }
        #endregion
    }
}
