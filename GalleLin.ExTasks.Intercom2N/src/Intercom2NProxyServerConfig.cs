/*
 * Proxy settings extended with the PBX server address and its on/off switch, filled from
 * Intercom2N.json.
 */
using GalleLin.ServerCommon.Models;

namespace GalleLin.ExTasks.Intercom2N
{
	public class Intercom2NProxyServerConfig : ProxyServerConfig
	{
		public bool UsePBXServer { get; set; } = false;
		public string PBXServer { get; set; } = string.Empty;
	}
}
