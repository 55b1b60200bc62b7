/*
 * Holds one controller's settings: address, clock, time zone, tenant, network endpoint, encryption
 * and flags; the ClockSource field uses the driver packet's enum rather than the nested one.
 */
namespace GalleLin.Communicators.DcdCommunicator
{
	using GalleLin.Communicators.DcdCommunicator.Driver;

	internal class ControllerObjectConfig
	{
		public string OwnerName;
		public ushort Address;
		public SYSTEMNAMEPACKET.ClockSourceEnym ClockSource;
		public int ClockOffset;

		public bool Enabled;
		public bool NeedUpdateAll;
		public string Name;

		public bool EnabledAntipassback;

		public System.TimeZoneInfo timeZoneInfo;

		public bool DayLightSavingEnabled;

		public int TenantID;

		public string IpAddress;
		public int IpPort;
		public bool ControllerToHost;
		public bool UseEncryption;
		public string EncryptionKey;
		public bool UseEECU;
		public bool NetECU;

		public enum ClockSourceEnym : byte
		{
			Crystal = 0,
			_50Hz = 1,
			_60Hz = 2,
		}
	}
}
