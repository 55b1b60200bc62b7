/*
 * Base settings for reaching a proxy, defaulting to the local loopback address on port 8887 with
 * UseProxy off until set.
 */
namespace GalleLin.ServerCommon.Models
{
	public abstract class ProxyServerConfig
	{
		public string ProxyAddress { get; set; } = "127.0.0.1";

		public int ProxyPort { get; set; } = 8887;

		public bool UseProxy { get; set; }

		public int CompanyID { get; set; }
	} // ProxyServerConfig
}
