using System;
using System.Text;

namespace PelvoMex.PDUs
{
    // 6.78.2. RES Device identity list (of the security server)
    // Identity and further information of all LanlatoLockCommunicationServer devices
    // connected to the security server
    public class PDUDeviceListResult : PDU
    {

        /// <summary>
        /// Taken as received; ToString lists Devices, so this number may differ from
        /// Devices.Length.
        /// </summary>
        public int NumberOfItems { get; set; }

        public DeviceDefinition[] Devices { get; set; } = new DeviceDefinition[0];

        #region ToString
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder($"{PDUID}\r\n");

            sb.AppendLine($"{Indent}├ Number of devices..: {NumberOfItems}");
            sb.AppendLine($"{Indent}└ Devices:");

            // Each device is followed by a blank line so entries stay apart in logs.
            for (int i = 0; i < this.Devices.Length; i++)
            {
                sb.AppendLine($"{Indent}{IndSm}├ Device..: {Devices[i].DeviceIdentity}");
                sb.AppendLine($"{Indent}{IndSm}├ Host....: {Devices[i].Host}");
                sb.AppendLine($"{Indent}{IndSm}└ Type....: {Devices[i].DeviceType}");
                sb.AppendLine();
            }

            return sb.ToString();
        }
        #endregion
    }
}
