/*
 * Holds a device group ID and door mode and renders them as a PDU ID header plus a two-line tree.
 */
using System;
using System.Text;
using GalleLin.Common;

namespace PelvoMex.PDUs
{
	public class PDUDoorMode : PDU
	{
		public String? DeviceGroupID { get; set; }
		public LanlatoDoorMode DoorMode { get; set; }

		public override String ToString()
		{
			var sb = new StringBuilder($"{this.PDUID}\r\n");
			sb.AppendLine($"{Indent}├ DeviceGroupID..: {this.DeviceGroupID}");
			// Shows the enum name followed in brackets by the text GetDescriptionAttribute returns
			// for that value.
			sb.AppendLine($"{Indent}└ DoorMode.......: {this.DoorMode} ({this.DoorMode.GetDescriptionAttribute()})");
			return sb.ToString();
		}
	}
}
