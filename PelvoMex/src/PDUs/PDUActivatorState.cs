/*
 * Carries a device group ID and its activator state, formatted as a PDU ID header followed by a
 * two-line tree; PDUActivatorStateResult reuses this unchanged.
 */
using System;
using System.Text;
using GalleLin.Common;

namespace PelvoMex.PDUs
{
	public class PDUActivatorState : PDU
	{
		public String? DeviceGroupID { get; set; }
		public ActivatorState State { get; set; }

		public override String ToString()
		{
			// The header is the PDUID value on its own line, and the child lines are indented with
			// Indent from the base PDU.
			var sb = new StringBuilder($"{this.PDUID}\r\n");
			sb.AppendLine($"{Indent}├ DeviceGroupID...: {this.DeviceGroupID}");
			sb.AppendLine($"{Indent}└ ActivatorState..: {this.State}");
			return sb.ToString();
		}
	}

	public class PDUActivatorStateResult : PDUActivatorState
	{
	}
}
