/*
 * Holds a device group's ID, name and location as plain settable strings.
 */
using System;

namespace PelvoMex
{
	public class LanlatoDeviceGroupInfo
	{
		public String DeviceGroupID { get; set; }
		public String Name { get; set; }
		public String Location { get; set; }
	}
}
