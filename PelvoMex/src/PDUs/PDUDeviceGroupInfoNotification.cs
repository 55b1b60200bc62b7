/*
 * Carries a device group's ID, name, location and notification type. The class has no Build
 * override, so the values are filled in from outside, and ToString prints them as a tree.
 */
using System;
using System.Text;

namespace PelvoMex.PDUs
{
    /// <summary>
    /// This notification sends information on the device group, e.g. name and location.
    /// </summary>
    public class PDUDeviceGroupInfoNotification : PDU
    {
        public String DeviceGroupID { get; set; }
        public String Name { get; set; }
        public String Location { get; set; }
        public DeviceGroupInfoNotificationType Type { get; set; }

        #region ToString
        public override string ToString()
        {
            var sb = new StringBuilder($"{PDUID}\r\n");

            sb.AppendLine($"{Indent}├ Type...........: {Type}");
            sb.AppendLine($"{Indent}├ DeviceGroupID..: {DeviceGroupID}");
            sb.AppendLine($"{Indent}├ Name...........: {Name}");
            sb.AppendLine($"{Indent}└ Location.......: {Location}");

            return sb.ToString();
        }
        #endregion
    }
}
