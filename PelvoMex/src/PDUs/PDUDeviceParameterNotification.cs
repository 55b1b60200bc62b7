/*
 * Holds a device parameter notification: a device ID kept as raw bytes, with a hex string view,
 * and an array of parameter blocks. ToString prints the device and a heading for the parameters.
 */
using System;
using System.Text;

namespace PelvoMex.PDUs
{
    // 6.84.3. NTF Device parameter
    // This notification sends the current configuration values of a locking device.
    public class PDUDeviceParameterNotification : PDU
    {
        public String Device
        {
            // Joins the bytes as hex without separators; the setter parses an even-length hex
            // string back into DeviceID.
            get => BitConverter.ToString(DeviceID).Replace("-", "");
            set => DeviceID = StringToByteArray(value);
        }
        public byte[] DeviceID { get; set; } = new byte[0];

        public DeviceParameterNotificationBlock[] DeviceParameters { get; set; } = new DeviceParameterNotificationBlock[0];

        #region ToString
        public override string ToString()
        {
            var sb = new StringBuilder($"{PDUID}\r\n");

            sb.AppendLine($"{Indent}├ Device..: {Device}");
            sb.AppendLine($"{Indent}└ DeviceParameters:");

            return sb.ToString();
        }
        #endregion
    }
}
