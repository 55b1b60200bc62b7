/*
 * Request PDU for a device group's activator state, whose constructor presets its PDUID and whose
 * Build serialises only the group ID.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PelvoMex.PDUs
{
	public class PDUGetActivatorStateCommand : PDU
	{
		public String? DeviceGroupID { get; set; }

		public PDUGetActivatorStateCommand()
		{
			// Setting the ID here means every instance carries it before Build or ToString runs.
			this.PDUID = PDUID.GetActivatorStateCommand;
		}

		public override void Build()
		{
			// The base Build gets a callback that appends the bytes _WriteID produces for
			// DeviceGroupID, so the ID must be set before Build is called.
			Build(r =>
			      {
				      r.AddRange(_WriteID(this.DeviceGroupID!));
			      });
		}

		public override String ToString()
		{
			var sb = new StringBuilder($"{this.PDUID}\r\n");
			sb.AppendLine($"{Indent}└ DeviceGroupID..: {this.DeviceGroupID}");
			return sb.ToString();
		}
	}
}
