/*
 * Builds the outgoing request packets for a site and device protocol, one class per request. Each
 * IPacket class holds public fields that callers fill in, and its GetRequestPacket creates a
 * RequestPacket, starts it either as a passthrough to a site (StartPassthru) or directly (Start),
 * appends a start-of-message protocol char, the addressing, separator-tagged payload fields and
 * finally AppendEnd. Some builders ask the shared ControllerObject for a device's version and pick
 * a longer or shorter layout from the answer. ToString gives a multi-line dump of the fields, and
 * two classes carry no builder of their own: a plain status record and a mode wrapper over
 * SiteCommandPacket.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using GalleLin.Common;
using GalleLin.Common.DCD;

namespace GalleLin.Communicators.DcdCommunicator.Driver
{
	class SENDALARMSETUP : IPacket
	{
		public ushort wSiteNumber;

		public byte bDeviceNumber;

		public byte bTimezone1;

		public byte bTime1;

		public byte bTimezone2;

		public byte bTime2;

		public byte bTimezone3;

		public byte bTime3;

		public byte bTimezone4;

		public byte bTime4;

		public byte bTimezone5;

		public byte bTime5;

		public byte bTimezone6;

		public byte bTime6;

		public byte bTimezone7;

		public byte bTime7;

		public int DoorPropped;

		public DoorAlarmMode bSuperviseState;

		/// <summary>
		/// Used only to compare the target device's version, which decides how many ALT chars are
		/// sent and how the DoorPropped field is encoded.
		/// </summary>
		private ControllerObject controllerObject;

		
		public SENDALARMSETUP(ControllerObject controllerObject)
		{
			this.controllerObject = controllerObject;
		}

		public RequestPacket GetRequestPacket()
		{
			RequestPacket requestPacket = new RequestPacket(this);
			requestPacket.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.Device, 100);
			requestPacket.AppendProtocolChar(ProtocolChar.SOM18);
			requestPacket.AppendBoard(bDeviceNumber);
			// Devices numbered 0 to 99 take the long form with seven timezone/time pairs; higher
			// numbers take a short form with one ALT and only four pairs, and omit the door and
			// supervise fields.
			if (bDeviceNumber <= 99)
			{
				// The ALT count marks the layout: 2 is the base form, 3 adds the supervise byte,
				// and 4 (a device version at or above "6F") also widens DoorPropped to two bytes.
				// The version test runs last, so it wins even when bSuperviseState is NONE.
				int num = 2;
				if (bSuperviseState > DoorAlarmMode.NONE)
				{
					num = 3;
				}
				if (controllerObject.CompareDeviceVersion(bDeviceNumber, "6F") >= 0)
				{
					num = 4;
				}
				for (int i = 0; i < num; i++)
				{
					requestPacket.AppendProtocolChar(ProtocolChar.ALT);
				}
				requestPacket.AppendHex(bTimezone1, "-");
				requestPacket.AppendHex(bTime1, "-");
				requestPacket.AppendHex(bTimezone2, "-");
				requestPacket.AppendHex(bTime2, "-");
				requestPacket.AppendHex(bTimezone3, "-");
				requestPacket.AppendHex(bTime3, "-");
				requestPacket.AppendHex(bTimezone4, "-");
				requestPacket.AppendHex(bTime4, "-");
				requestPacket.AppendHex(bTimezone5, "-");
				requestPacket.AppendHex(bTime5, "-");
				requestPacket.AppendHex(bTimezone6, "-");
				requestPacket.AppendHex(bTime6, "-");
				requestPacket.AppendHex(bTimezone7, "-");
				requestPacket.AppendHex(bTime7, "-");
				if (num <= 3)
				{
					// Divides by 60 and rounds up: 0 gives 0, 60 gives 1, 61 gives 2. The cast
					// keeps only the low 8 bits of the quotient.
					byte value = (byte)((DoorPropped + 59) / 60);
					requestPacket.AppendHex(value, "-");
				}
				else
				{
					// High byte first: a DoorPropped of 300 is sent as 0x01 then 0x2C.
					requestPacket.AppendHex((byte)(DoorPropped >> 8), "-");
					requestPacket.AppendHex((byte)DoorPropped, "-");
				}
				// Holds for both 3 and 4 ALTs, so a device at or above "6F" always gets the
				// supervise byte.
				if (num >= 3)
				{
					requestPacket.AppendHex((byte)bSuperviseState, "-");
				}
			}
			else
			{
				requestPacket.AppendProtocolChar(ProtocolChar.ALT);
				requestPacket.AppendHex(bTimezone1, "-");
				requestPacket.AppendHex(bTime1, "-");
				requestPacket.AppendHex(bTimezone2, "-");
				requestPacket.AppendHex(bTime2, "-");
				requestPacket.AppendHex(bTimezone3, "-");
				requestPacket.AppendHex(bTime3, "-");
				requestPacket.AppendHex(bTimezone4, "-");
				requestPacket.AppendHex(bTime4, "-");
			}
			requestPacket.AppendEnd();
			return requestPacket;
		}

		/// <summary>
		/// Clears DoorPropped and the seven timezone/time pairs. The site, device number and
		/// bSuperviseState keep their values.
		/// </summary>
		public void Init()
		{
			DoorPropped = 0;
			bTimezone1 = 0;
			bTime1 = 0;
			bTimezone2 = 0;
			bTime2 = 0;
			bTimezone3 = 0;
			bTime3 = 0;
			bTimezone4 = 0;
			bTime4 = 0;
			bTimezone5 = 0;
			bTime5 = 0;
			bTimezone6 = 0;
			bTime6 = 0;
			bTimezone7 = 0;
			bTime7 = 0;
		}

		
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}: wSiteNumber={1} bDeviceNumber={2}\n", GetType().Name, wSiteNumber, bDeviceNumber);
			stringBuilder.AppendFormat("\tbTimezone1={0} bTime1={1}\n", bTimezone1, bTime1);
			stringBuilder.AppendFormat("\tbTimezone2={0} bTime2={1}\n", bTimezone2, bTime2);
			stringBuilder.AppendFormat("\tbTimezone3={0} bTime3={1}\n", bTimezone3, bTime3);
			stringBuilder.AppendFormat("\tbTimezone4={0} bTime4={1}\n", bTimezone4, bTime4);
			stringBuilder.AppendFormat("\tbTimezone5={0} bTime5={1}\n", bTimezone5, bTime5);
			stringBuilder.AppendFormat("\tbTimezone6={0} bTime6={1}\n", bTimezone6, bTime6);
			stringBuilder.AppendFormat("\tbTimezone7={0} bTime7={1}\n", bTimezone7, bTime7);
			stringBuilder.AppendFormat("\tDoorPropped={0}\n", DoorPropped);
			stringBuilder.AppendFormat("\tbSuperviseState={0}\n", bSuperviseState);
			return stringBuilder.ToString();
		}
	}

	class READERSETUP : IPacket
	{
		/// <summary>
		/// Flags that GetRequestPacket sets one by one from the three bool fields and sends as a
		/// single value.
		/// </summary>
		[Flags]
		public enum Config : byte
		{
			EnableAuxilaryKeypad = 0x1,
			InsertReader = 0x2,
			SignalAB = 0x4
		}

		public enum Signifier : byte
		{
			Marlok = 0,
			Wiegand1 = 1,
			ILCO800Card = 2,
			ABA1 = 3,
			ABA1Invert = 4,
			Wiegand2 = 5,
			ABA2 = 6,
			ABA2Invert = 7,
			Wiegand3 = 8,
			Wiegand4 = 9,
			ABA3 = 10,
			ABA3Invert = 11,
			ABA4 = 12,
			ABA4Invert = 13,
			None = 15,
			MaxSignifier = 16
		}

		/// <summary>
		/// The ABA members share numeric values 1 to 3 with Wiegand members, so a value's meaning
		/// depends on the reader Signifier. ToString therefore matches on the Wiegand names and
		/// picks a symbol set from the reader kind.
		/// </summary>
		public enum FormatChar
		{
			Fill = 0,
			WiegandOddParity = 1,
			WiegandEvenParity = 2,
			WiegandOddData = 3,
			WiegandEvenData = 4,
			WiegandData = 5,
			WiegandIgnore = 6,
			WiegandOddAndEvent = 7,
			ABAData = 1,
			ABASeparator = 2,
			ABAIgnore = 3
		}

		public ushort wSiteNumber;

		public byte bDeviceNumber;

		public bool bEnableAuxilaryKeypad;

		public bool bInsertReader;

		public bool bSignalAB;

		public Signifier bReader;

		/// <summary>
		/// Each inner list is one format with one entry per bit. A null list, an empty outer list
		/// or an empty first list all send a single zero count.
		/// </summary>
		public List<List<FormatChar>> bFormats;

		
		public RequestPacket GetRequestPacket()
		{
			Config config = (Config)0;
			if (bEnableAuxilaryKeypad)
			{
				config |= Config.EnableAuxilaryKeypad;
			}
			if (bInsertReader)
			{
				config |= Config.InsertReader;
			}
			if (bSignalAB)
			{
				config |= Config.SignalAB;
			}
			RequestPacket requestPacket = new RequestPacket(this);
			requestPacket.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.Device, 1500);
			requestPacket.AppendProtocolChar(ProtocolChar.SOM44);
			requestPacket.AppendBoard(bDeviceNumber);
			requestPacket.AppendSingle((byte)config, "-");
			requestPacket.AppendSingle((byte)bReader, "-");
			// A fixed zero field that comes between the reader signifier and the format data.
			requestPacket.AppendSingle(0, "-");
			if ((bFormats?.Count ?? 0) == 0 || bFormats[0].Count == 0)
			{
				requestPacket.AppendHex(0, "-");
			}
			else if (bFormats.Count > 1 || bFormats[0].Count == 256)
			{
				requestPacket.AppendProtocolChar(ProtocolChar.ALT);
				requestPacket.AppendProtocolChar(ProtocolChar.ALT);
				foreach (List<FormatChar> bFormat in bFormats)
				{
					// The 16-bit count goes out high byte first; the low byte has an empty
					// separator, so the two bytes run together.
					requestPacket.AppendHex((byte)(bFormat.Count >> 8), "-");
					requestPacket.AppendHex((byte)bFormat.Count, string.Empty);
					foreach (FormatChar item in bFormat)
					{
						byte value = (byte)item;
						requestPacket.AppendSingle(value, "-");
					}
					// GS goes between formats and FS after the last one; the test compares list
					// references with bFormats.Last().
					requestPacket.AppendProtocolChar((bFormat == bFormats.Last()) ? ProtocolChar.FS : ProtocolChar.GS);
				}
			}
			else
			{
				// Short form: one ALT, a one-byte count, the entries, then FS. A 26-entry format
				// sends count 0x1A followed by 26 single values.
				requestPacket.AppendProtocolChar(ProtocolChar.ALT);
				requestPacket.AppendHex((byte)bFormats[0].Count, "-");
				foreach (FormatChar item2 in bFormats[0])
				{
					byte value2 = (byte)item2;
					requestPacket.AppendSingle(value2, "-");
				}
				requestPacket.AppendProtocolChar(ProtocolChar.FS);
			}
			requestPacket.AppendEnd();
			return requestPacket;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}: wSiteNumber={1} bDeviceNumber={2}\n", GetType().Name, wSiteNumber, bDeviceNumber);
			stringBuilder.AppendFormat("\tbEnableAuxilaryKeypad={0}\n", bEnableAuxilaryKeypad);
			stringBuilder.AppendFormat("\tbInsertReader={0}\n", bInsertReader);
			stringBuilder.AppendFormat("\tbSignalAB={0}\n", bSignalAB);
			stringBuilder.AppendFormat("\tbReader={0}", bReader);
			if (bFormats != null)
			{
				foreach (List<FormatChar> bFormat in bFormats)
				{
					stringBuilder.AppendFormat("\n\tbFormats= {0} bits: ", bFormat.Count);
					// A zero-length format prints only its count and skips the symbolic view.
					if (bFormat.Count <= 0)
					{
						continue;
					}
					foreach (FormatChar item in bFormat)
					{
						stringBuilder.AppendFormat("{0} ", (int)item);
					}
					stringBuilder.Append("(");
					bool flag = false;
					// Only the four Wiegand reader kinds get letter symbols. For other readers,
					// values 1, 2 and 3 print as '#', '-' and '.', and anything above 3 prints as
					// '?'.
					switch (bReader)
					{
						case Signifier.Wiegand1:
						case Signifier.Wiegand2:
						case Signifier.Wiegand3:
						case Signifier.Wiegand4:
							flag = true;
							break;
					}
					foreach (FormatChar item2 in bFormat)
					{
						char value = '?';
						switch (item2)
						{
							case FormatChar.Fill:
								value = ' ';
								break;
							case FormatChar.WiegandOddParity:
								value = (flag ? 'o' : '#');
								break;
							case FormatChar.WiegandEvenParity:
								value = (flag ? 'e' : '-');
								break;
							case FormatChar.WiegandOddData:
								value = (flag ? 'O' : '.');
								break;
							case FormatChar.WiegandEvenData:
								value = (flag ? 'E' : '?');
								break;
							case FormatChar.WiegandData:
								value = (flag ? 'N' : '?');
								break;
							case FormatChar.WiegandIgnore:
								value = (flag ? '.' : '?');
								break;
							case FormatChar.WiegandOddAndEvent:
								value = (flag ? 'B' : '?');
								break;
						}
						stringBuilder.Append(value);
					}
					stringBuilder.Append(")");
				}
				return stringBuilder.ToString();
			}
			return stringBuilder.ToString();
		}
	}

	class KEYPADSETUP : IPacket
	{
		public ushort wSiteNumber;

		public byte bDeviceNumber;

		public byte bTimezoneCardOnly;

		public byte bTimezonePINOnly;

		public ushort wDevicePIN;

		public bool bReaderToggleMode;

		
		public RequestPacket GetRequestPacket()
		{
			RequestPacket requestPacket = new RequestPacket(this);
			requestPacket.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.Device, 100);
			requestPacket.AppendProtocolChar(ProtocolChar.SOM40);
			requestPacket.AppendBoard(bDeviceNumber);
			// In toggle mode the card-only timezone is replaced by the fixed value 253, and
			// bTimezoneCardOnly is not sent.
			requestPacket.AppendHex(bReaderToggleMode ? ((byte)253) : bTimezoneCardOnly, "-");
			requestPacket.AppendHex(bTimezonePINOnly, "-");
			requestPacket.AppendPin(wDevicePIN);
			requestPacket.AppendEnd();
			return requestPacket;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}: wSiteNumber={1} bDeviceNumber={2}\n", GetType().Name, wSiteNumber, bDeviceNumber);
			stringBuilder.AppendFormat("\tbToggleMode={0}\n", bReaderToggleMode);
			stringBuilder.AppendFormat("\tbTimezoneCardOnly={0}\n", bTimezoneCardOnly);
			stringBuilder.AppendFormat("\tbTimezonePINOnly={0}\n", bTimezonePINOnly);
			stringBuilder.AppendFormat("\twDevicePIN={0}\n", wDevicePIN);
			return stringBuilder.ToString();
		}
	}

	class SITEDCLEARUSERS : IPacket
	{
		/// <summary>
		/// Clear sends no ALT, Begin sends one and End sends two, because GetRequestPacket compares
		/// Action with &gt;= against Begin and End.
		/// </summary>
		public enum ActionType
		{
			Clear = 0,
			Begin = 1,
			End = 2
		}

		public ushort wSiteNumber;

		public ActionType Action;

		
		public RequestPacket GetRequestPacket()
		{
			RequestPacket requestPacket = new RequestPacket(this);
			// Begin uses 50 as the third StartPassthru argument; Clear and End use 600.
			requestPacket.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.SiteGlobal, (Action == ActionType.Begin) ? 50 : 600);
			requestPacket.AppendProtocolChar(ProtocolChar.SOM11);
			if (Action >= ActionType.Begin)
			{
				requestPacket.AppendProtocolChar(ProtocolChar.ALT);
			}
			if (Action >= ActionType.End)
			{
				requestPacket.AppendProtocolChar(ProtocolChar.ALT);
			}
			requestPacket.AppendEnd();
			return requestPacket;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}: wSiteNumber={1} Action={2}", GetType().Name, wSiteNumber, Action);
			return stringBuilder.ToString();
		}
	}

	class SITEDUPDATEUSER : IPacket
	{
		public ushort wSiteNumber;

		/// <summary>
		/// One flag per door, 100 in all, sent with AppendBits after the user or card data.
		/// </summary>
		public bool[] DoorMap = new bool[100];

		/// <summary>
		/// Must be set before GetRequestPacket or ToString, since both read its fields.
		/// </summary>
		public SENDUSERCODE suc;

		
		public RequestPacket GetRequestPacket()
		{
			RequestPacket requestPacket = new RequestPacket(this);
			// A timezone of 255 selects the SOM39 layout with AppendCard; any other value selects
			// SOM9 with AppendUser. Both then send the same door map.
			if (suc.bTimezone == 255)
			{
				requestPacket.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.SiteGlobal, 100);
				requestPacket.AppendProtocolChar(ProtocolChar.SOM39);
				requestPacket.AppendCard(suc);
				requestPacket.AppendBits(DoorMap);
			}
			else
			{
				requestPacket.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.SiteGlobal, 100);
				requestPacket.AppendProtocolChar(ProtocolChar.SOM9);
				requestPacket.AppendUser(suc);
				requestPacket.AppendBits(DoorMap);
			}
			requestPacket.AppendEnd();
			return requestPacket;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}: wSiteNumber={1}\n", GetType().Name, wSiteNumber);
			stringBuilder.AppendFormat("\tbSignifier={0} CardNumber={1}-{2} ({3}) bTimezone={4} wUserPIN={5}\n", suc.bSignifier, suc.Facility, suc.CardNumber, suc.FullCardNumber, suc.bTimezone, suc.wUserPIN);
			Util.AppendBoolArray(stringBuilder, "\tDoorMaps=", DoorMap);
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// Same Clear/Begin/End ALT encoding as SITEDCLEARUSERS, but the request is sent with Device
	/// reply mode and names one board.
	/// </summary>
	class CLEARAPOINTUSERS : IPacket
	{
		public enum ActionType
		{
			Clear = 0,
			Begin = 1,
			End = 2
		}

		public ushort wSiteNumber;

		public byte bDeviceNumber;

		public ActionType Action;

		
		public RequestPacket GetRequestPacket()
		{
			RequestPacket requestPacket = new RequestPacket(this);
			requestPacket.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.Device, (Action == ActionType.Begin) ? 50 : 600);
			requestPacket.AppendProtocolChar(ProtocolChar.SOM12);
			requestPacket.AppendBoard(bDeviceNumber);
			if (Action >= ActionType.Begin)
			{
				requestPacket.AppendProtocolChar(ProtocolChar.ALT);
			}
			if (Action >= ActionType.End)
			{
				requestPacket.AppendProtocolChar(ProtocolChar.ALT);
			}
			requestPacket.AppendEnd();
			return requestPacket;
		}

		public override string ToString()
		{
			return $"{GetType().Name}: wSiteNumber={wSiteNumber} bDeviceNumber={bDeviceNumber} Action={Action}\n";
		}
	}

	class RCDRELAY : IPacket
	{
		public enum Mode : byte
		{
			TimeRelease = 0,
			TimeActivation = 1,
			TimePeriodActivation = 2,
			AlarmLatch = 3,
			FirstEventActivation = 4,
			FirstEventRelease = 5,
			Supervisor = 9
		}

		private ControllerObject controllerObject;

		public ushort wSiteNumber;

		public byte bDeviceNumber;

		public byte bRelayNumber;

		public Mode bMode;

		public byte bSeconds;

		public byte bTimezone;

		/// <summary>
		/// 128 reaction-device flags, always sent in full.
		/// </summary>
		public bool[] bReactionDevices = new bool[128];

		/// <summary>
		/// 64 event flags; only the first 32 are sent unless GetRequestPacket chooses the extended
		/// form.
		/// </summary>
		public bool[] bEvents = new bool[64];

		
		public RCDRELAY(ControllerObject controllerObject)
		{
			this.controllerObject = controllerObject;
		}

		public RequestPacket GetRequestPacket()
		{
			RequestPacket requestPacket = new RequestPacket(this);
			requestPacket.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.Device, 75);
			requestPacket.AppendProtocolChar(ProtocolChar.SOM19);
			requestPacket.AppendBoard(bDeviceNumber);
			requestPacket.AppendSingle(bRelayNumber, "-");
			requestPacket.AppendSingle((byte)bMode, "-");
			requestPacket.AppendHex(bSeconds, "-");
			requestPacket.AppendBits(bReactionDevices);
			// The extended form (ALT plus all 64 event bits) is used only when at least one of
			// events 32 to 63 is set and the device version is at or above "0F". Otherwise only
			// events 0 to 31 go out, and any higher flags are left out.
			if (Array.FindIndex(bEvents, 32, 32, (bool item) => item) != -1 && controllerObject.CompareDeviceVersion(bDeviceNumber, "0F") >= 0)
			{
				requestPacket.AppendProtocolChar(ProtocolChar.ALT);
				requestPacket.AppendBits(bEvents);
			}
			else
			{
				requestPacket.AppendBits(bEvents, 32);
			}
			requestPacket.AppendHex(bTimezone, "-");
			requestPacket.AppendEnd();
			return requestPacket;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}: wSiteNumber={1} bDeviceNumber={2} bRelayNumber={3}\n", GetType().Name, wSiteNumber, bDeviceNumber, bRelayNumber);
			// Supervisor mode hides the reaction devices in the dump only; GetRequestPacket still
			// sends them.
			if (bMode != Mode.Supervisor)
			{
				Util.AppendBoolArray(stringBuilder, "\tbReactionDevices=", bReactionDevices);
			}
			Util.AppendBoolArray(stringBuilder, "\tbEvents=", bEvents);
			stringBuilder.AppendFormat("\tbTimezone={0}", bTimezone);
			stringBuilder.AppendFormat("\tRCDIssue={0}\n", controllerObject.GetDeviceVersion(bDeviceNumber));
			return stringBuilder.ToString();
		}
	}

	class ECUREADERTORELAYMAP : IPacket
	{
		public ushort wSiteNumber;

		public byte bReaderNumber;

		private ControllerObject controllerObject;

		/// <summary>
		/// 100 relay flags. How many are sent, and from which positions, depends on the version of
		/// device 110.
		/// </summary>
		public bool[] aRelay = new bool[100];
		
		public ECUREADERTORELAYMAP(ControllerObject controllerObject)
		{
			this.controllerObject = controllerObject;
		}

		public RequestPacket GetRequestPacket()
		{
			RequestPacket requestPacket = new RequestPacket(this);
			requestPacket.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.SiteGlobal, 100);
			requestPacket.AppendProtocolChar(ProtocolChar.SOM42);
			// Reader numbers above 16 are sent in BCD, lower ones as a single value.
			if (bReaderNumber > 16)
			{
				requestPacket.AppendBcd(bReaderNumber, "-");
			}
			else
			{
				requestPacket.AppendSingle(bReaderNumber, "-");
			}
			// Newer layout: aRelay[0..3] are placed at bits[4..7] and sent with a count of 8. The
			// same buffer is then overwritten with aRelay[4..99] and sent as 96 bits, so every one
			// of the 100 flags is sent.
			if (controllerObject.CompareDeviceVersion(110, "0M") >= 0)
			{
				bool[] bits = new bool[96];
				Array.Copy(aRelay, 0, bits, 4, 4);
				requestPacket.AppendBits(bits, 8);
				Array.Copy(aRelay, 4, bits, 0, bits.Length);
				requestPacket.AppendBits(bits);
			}
			else
			{
				// Older layout: only aRelay[36..99] are sent, as 64 bits, and relays 0 to 35 are
				// not part of the packet.
				bool[] bits2 = new bool[64];
				Array.Copy(aRelay, 36, bits2, 0, bits2.Length);
				requestPacket.AppendBits(bits2);
			}
			requestPacket.AppendEnd();
			return requestPacket;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}: wSiteNumber={1} bReaderNumber={2}\n", GetType().Name, wSiteNumber, bReaderNumber);
			Util.AppendBoolArray(stringBuilder, "\taRelay=", aRelay);
			stringBuilder.AppendFormat("\tECUIssue={0}", controllerObject.GetDeviceVersion(110));
			return stringBuilder.ToString();
		}
	}

	class DEVICEMAP : IPacket
	{
		public ushort wSiteNumber;

		public bool[] DeviceMap = new bool[128];

		
		public RequestPacket GetRequestPacket()
		{
			RequestPacket requestPacket = new RequestPacket(this);
			// A direct site request rather than a passthrough, so the site number is appended
			// after the start char instead of being given to StartPassthru.
			requestPacket.Start(RequestPacket.ReplyMode.Site, 250);
			requestPacket.AppendProtocolChar(ProtocolChar.MSOM12);
			requestPacket.AppendSite(wSiteNumber);
			requestPacket.AppendBits(DeviceMap);
			requestPacket.AppendEnd();
			return requestPacket;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}: wSiteNumber={1}\n", GetType().Name, wSiteNumber);
			Util.AppendBoolArray(stringBuilder, "DeviceMap=", DeviceMap);
			return stringBuilder.ToString();
		}
	}

	class CLEARSITEEVENTS : IPacket
	{
		public ushort wSiteNumber;

		
		public RequestPacket GetRequestPacket()
		{
			RequestPacket requestPacket = new RequestPacket(this);
			requestPacket.Start(RequestPacket.ReplyMode.Site, 50);
			requestPacket.AppendProtocolChar(ProtocolChar.MSOM4);
			requestPacket.AppendSite(wSiteNumber);
			requestPacket.AppendEnd();
			return requestPacket;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}: wSiteNumber={1}\n", GetType().Name, wSiteNumber);
			return stringBuilder.ToString();
		}
	}

	class SITEEVENTS : IPacket
	{
		public ushort wSiteNumber;

		public byte EventID;

		
		public RequestPacket GetRequestPacket()
		{
			RequestPacket requestPacket = new RequestPacket(this);
			requestPacket.Start(RequestPacket.ReplyMode.Site, 50);
			requestPacket.AppendProtocolChar(ProtocolChar.MSOM5);
			requestPacket.AppendSite(wSiteNumber);
			requestPacket.AppendHex(EventID, "-");
			// The event ID is followed by sixteen 0xFF bytes.
			for (int i = 0; i < 16; i++)
			{
				requestPacket.AppendHex(byte.MaxValue, "-");
			}
			requestPacket.AppendEnd();
			return requestPacket;
		}
		
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}: wSiteNumber={1}\n", GetType().Name, wSiteNumber);
			stringBuilder.AppendFormat("\tEventID={0}\n", EventID);
			return stringBuilder.ToString();
		}
	}

	class REQUESTDEVICESTATUS : IPacket
	{
		public ushort wSiteNumber;

		public byte bDeviceNumber;

		
		public RequestPacket GetRequestPacket()
		{
			RequestPacket requestPacket = new RequestPacket(this);
			requestPacket.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.Device, 2000);
			requestPacket.AppendProtocolChar(ProtocolChar.SOM36);
			requestPacket.AppendBoard(bDeviceNumber);
			requestPacket.AppendEnd();
			return requestPacket;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}: wSiteNumber={1} bDeviceNumber={2}\n", GetType().Name, wSiteNumber, bDeviceNumber);
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// A plain record of a device's reported state, with no packet builder. bDistributorMode starts
	/// at None (-1) to mark a mode that has not been set.
	/// </summary>
	class RETURNEDDEVICESTATUS
	{
		public enum DistributorMode
		{
			None = -1,
			Normal = 0,
			Distributor = 1
		}

		public ushort wSiteNumber;

		public byte bDeviceNumber;

		public bool bEnableAuxilaryKeypad;

		public bool bInsertReader;

		public bool bSignalAB;

		public READERSETUP.Signifier bReader;

		public byte bKeyLenght;

		public int wUserCount;

		public bool bTamper;

		public bool bAjar;

		public string szVersion;

		public bool bElevatorBypass;
		public DistributorMode bDistributorMode = DistributorMode.None;
		public string FirmwareType;
		public byte bBuild;

		public bool[] abAlarm = new bool[7];

		public bool[] abRelay = new bool[16];
	}

	/// <summary>
	/// Keeps its mode in the base class's Command, so setting Mode also changes the command char
	/// that is sent.
	/// </summary>
	class REQUESTEVENTHISTORY : SiteCommandPacket
	{
		public enum ModeEnum
		{
			History = 215,
			Event = 237,
			Resend = 232
		}
		
		/// <summary>
		/// The last non-Resend mode. It starts at 0, which is neither History nor Event, so the
		/// first SwitchMode picks History.
		/// </summary>
		private ModeEnum lastMode;

		public ModeEnum Mode
		{
			get
			{
				return (ModeEnum)Command;
			}
			set
			{
				// Resend is not recorded, so after a resend SwitchMode still switches relative to
				// the mode that came before it.
				if (value != ModeEnum.Resend)
				{
					lastMode = value;
				}
				Command = (ProtocolChar)(byte)value;
			}
		}

		
		/// <summary>
		/// Alternates between History and Event based on lastMode: History leads to Event, and
		/// Event or no prior mode leads to History.
		/// </summary>
		public void SwitchMode()
		{
			Mode = ((lastMode != ModeEnum.History) ? ModeEnum.History : ModeEnum.Event);
		}
		
		public override string ToString()
		{
			// "Mode," is left-aligned in an 8-character column so the site numbers line up across
			// dumps.
			return $"{GetType().Name}: Mode={$"{Mode}," ,-8} wSiteNumber={wSiteNumber}\n";
		}
	}

	class SENDTIME : IPacket
	{
		public ushort wSiteNumber;

		public bool DayLightSavingEnabled;

		/// <summary>
		/// Must be set before GetRequestPacket or ToString; it supplies local time, adjustment
		/// rules and the daylight-saving test.
		/// </summary>
		public TimeZoneInfo TimeZone;
		public bool IsSecondEnabled;
		
		/// <summary>
		/// Set by GetRequestPacket, so ToString shows the time from the most recent build, or the
		/// default DateTime before any build.
		/// </summary>
		protected DateTime dateTime;

		/// <summary>
		/// Turns a transition rule into a date in the current year. Floating rules with Week 1 to 4
		/// move forward from the 1st to the first matching weekday, then add whole weeks. For
		/// example, if the month starts on a Friday and the target is Sunday, the first step adds
		/// 7+0-5=2 to reach the 3rd, and Week 2 adds 7 more to reach the 10th. Week 5 means the
		/// last such weekday, found by stepping back from the month's last day.
		/// </summary>
		protected DateTime GetTransitionDate(TimeZoneInfo.TransitionTime transition)
		{
			DateTime result = DateTime.Now;
			if (transition.IsFixedDateRule)
			{
				return new DateTime(result.Year, transition.Month, transition.Day, transition.TimeOfDay.Hour, transition.TimeOfDay.Minute, 0);
			}
			if (transition.Week < 5)
			{
				result = new DateTime(result.Year, transition.Month, 1, transition.TimeOfDay.Hour, transition.TimeOfDay.Minute, 0);
				if (result.DayOfWeek > transition.DayOfWeek)
				{
					result = result.AddDays(7 + transition.DayOfWeek - result.DayOfWeek);
				}
				else
				{
					result = result.AddDays(transition.DayOfWeek - result.DayOfWeek);
				}
				result = result.AddDays((transition.Week - 1) * 7);
			}
			else
			{
				int daysInMonth = System.Globalization.CultureInfo.CurrentCulture.Calendar.GetDaysInMonth(result.Year, transition.Month);
				result = new DateTime(result.Year, transition.Month, daysInMonth, transition.TimeOfDay.Hour, transition.TimeOfDay.Minute, 0);
				// Stepping back from the last day: if it is a Wednesday and the target is Sunday,
				// add 0-3=-3. If it is a Sunday and the target is Monday, add 1-0-7=-6.
				if (result.DayOfWeek < transition.DayOfWeek)
				{
					result = result.AddDays(transition.DayOfWeek - result.DayOfWeek - 7);
				}
				else
				{
					result = result.AddDays(transition.DayOfWeek - result.DayOfWeek);
				}
			}
			return result;
		}
		
		public RequestPacket GetRequestPacket()
		{
			dateTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZone);
			// Without seconds the time is rounded to the minute: 14:05:45 becomes 14:06:00, and
			// 14:05:30 drops to 14:05:00, since only seconds above 30 round up.
			if (!IsSecondEnabled)
			{
				if (dateTime.Second > 30)
				{
					dateTime += new TimeSpan(0, 0, 60 - dateTime.Second);
				}
				else
				{
					dateTime -= new TimeSpan(0, 0, dateTime.Second);
				}
			}
			TimeZoneInfo.AdjustmentRule adjustmentRule = null;
			// Takes the first adjustment rule whose date range contains the time. If none matches,
			// eight zero BCD fields are sent in place of the transition dates.
			foreach (TimeZoneInfo.AdjustmentRule adjustmentRule2 in TimeZone.GetAdjustmentRules())
			{
				if (!(dateTime < adjustmentRule2.DateStart) && !(dateTime > adjustmentRule2.DateEnd))
				{
					adjustmentRule = adjustmentRule2;
					break;
				}
			}
			RequestPacket requestPacket = new RequestPacket(this);
			requestPacket.Start(RequestPacket.ReplyMode.None, 200);
			requestPacket.AppendProtocolChar(ProtocolChar.MSOM14);
			// The ALT char tells the receiver that a seconds field follows the minutes.
			if (IsSecondEnabled)
			{
				requestPacket.AppendProtocolChar(ProtocolChar.ALT);
			}
			requestPacket.AppendBcd((byte)dateTime.Hour, "-");
			requestPacket.AppendBcd((byte)dateTime.Minute, ":");
			if (IsSecondEnabled)
			{
				requestPacket.AppendBcd((byte)dateTime.Second, ":");
			}
			// Only the last two digits of the year are sent, in BCD, so 2031 goes out as 31.
			requestPacket.AppendBcd((byte)(dateTime.Year % 100), " ");
			requestPacket.AppendBcd((byte)dateTime.Month, "-");
			requestPacket.AppendBcd((byte)dateTime.Day, "-");
			// DayOfWeek runs from Sunday=0, so the day is sent as 1 (Sunday) to 7 (Saturday).
			requestPacket.AppendSingle((byte)((int)(dateTime.DayOfWeek + 1)), " ");
			if (adjustmentRule != null)
			{
				DateTime transitionDate = GetTransitionDate(adjustmentRule.DaylightTransitionStart);
				DateTime transitionDate2 = GetTransitionDate(adjustmentRule.DaylightTransitionEnd);
				// Transition hours and minutes come from the rule itself; month and day come from
				// the dates GetTransitionDate computed for this year.
				requestPacket.AppendBcd((byte)adjustmentRule.DaylightTransitionStart.TimeOfDay.Hour, " ");
				requestPacket.AppendBcd((byte)adjustmentRule.DaylightTransitionStart.TimeOfDay.Minute, ":");
				requestPacket.AppendBcd((byte)transitionDate.Month, " ");
				requestPacket.AppendBcd((byte)transitionDate.Day, "-");
				requestPacket.AppendBcd((byte)adjustmentRule.DaylightTransitionEnd.TimeOfDay.Hour, " ");
				requestPacket.AppendBcd((byte)adjustmentRule.DaylightTransitionEnd.TimeOfDay.Minute, ":");
				requestPacket.AppendBcd((byte)transitionDate2.Month, " ");
				requestPacket.AppendBcd((byte)transitionDate2.Day, "-");
			}
			else
			{
				requestPacket.AppendBcd(0, " ");
				requestPacket.AppendBcd(0, ":");
				requestPacket.AppendBcd(0, " ");
				requestPacket.AppendBcd(0, "-");
				requestPacket.AppendBcd(0, " ");
				requestPacket.AppendBcd(0, ":");
				requestPacket.AppendBcd(0, " ");
				requestPacket.AppendBcd(0, "-");
			}
			// The final flag is 1 only when daylight saving is enabled here and the zone is in
			// daylight time at the rounded time.
			requestPacket.AppendSingle((byte)((DayLightSavingEnabled && TimeZone.IsDaylightSavingTime(dateTime)) ? 1 : 0), " ");
			requestPacket.AppendEnd();
			return requestPacket;
		}
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}: wSiteNumber = {1}\n\t", GetType().Name, wSiteNumber);
			stringBuilder.AppendFormat("{0:HH:mm:ss dd-MM-yy} {1}\n\t", dateTime, dateTime.DayOfWeek);
			stringBuilder.AppendFormat("DayLightSavingEnabled = {0}\n\t", DayLightSavingEnabled);
			stringBuilder.AppendFormat("TimeZone = {0}\n", TimeZone.ToString());
			return stringBuilder.ToString();
		}
	}

	class CHECKPASSREQUEST : IPacket
	{
		public ushort wSiteNumber;

		
		public RequestPacket GetRequestPacket()
		{
			RequestPacket requestPacket = new RequestPacket(this);
			// Same direct site form as the other site requests, with only the site number as
			// payload.
			requestPacket.Start(RequestPacket.ReplyMode.Site, 10);
			requestPacket.AppendProtocolChar(ProtocolChar.MSOM13);
			requestPacket.AppendSite(wSiteNumber);
			requestPacket.AppendEnd();
			return requestPacket;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}: wSiteNumber={1}\n", GetType().Name, wSiteNumber);
			return stringBuilder.ToString();
		}
	}
}
