/*
 * Defines small data types shared by the PelvoMex code, including a version triplet, a credential
 * block PDU, device and group identifiers, and notification and timing records. DeviceGroupID and
 * DeviceID parse hex strings into integer IDs, and DeviceGroupID.ToHex turns an ID back into six
 * hex digits. CredentialBlock extends PDU and renders its fields as a tree, adding a decoded value
 * for UNKNOWN and SOURCE_DETAILS blocks. The remaining classes are property holders with no logic.
 */
using System;
using System.Linq;
using System.Text;
using PelvoMex.PDUs;
using GalleLin.Common;

namespace PelvoMex
{

	public class LanlatoVersion
	{
		public UInt32 Major { get; set; }
		public UInt32 Minor { get; set; }
		public UInt32 Patch { get; set; }

		public override String ToString()
		{
			return $"{this.Major}.{this.Minor}.{this.Patch}";
		}
	}

	public class CredentialBlock : PDU
	{
		public CredentialBlockType Type { get; set; }
		/// <summary>
		/// Number of meaningful bits in the last data byte; ToString drops the remaining low bits
		/// when this is below 8.
		/// </summary>
		public Byte ValidBits { get; set; }

		/// <summary>
		/// Upper-case hex with BitConverter's dashes removed, e.g. bytes {0x0A, 0xFF} give "0AFF";
		/// null Data yields an empty string.
		/// </summary>
		public String DataAsString => BitConverter.ToString(this.Data ?? new Byte[0])
		                                          .Replace("-", String.Empty);

		public override String ToString()
		{
			var sb = new StringBuilder();
			sb.AppendLine($"{Indent}{IndSm}├ Type.......: {this.Type}");
			sb.AppendLine($"{Indent}{IndSm}├ Length.....: {this.Length}");
			sb.AppendLine($"{Indent}{IndSm}├ ValidBits..: {this.ValidBits}");
			sb.AppendLine($"{Indent}{IndSm}└ Data.......: {this.DataAsString}");

			// Only UNKNOWN and SOURCE_DETAILS get a decoded line; any other type prints just the
			// four fields above.
			switch (this.Type)
			{
				case CredentialBlockType.UNKNOWN:
					{
						// Packs Data big-endian into one integer, so Data must hold at least one
						// byte, and with more than eight bytes the leading ones are shifted out.
						Int64 credential = this.Data![0];
						for (var i = 1; i < this.Data.Length; i++)
						{
							credential <<= 8;
							credential |= this.Data[i];
						}

						// Removes the unused low bits of the last byte, e.g. Data {0x12, 0x34}
						// with ValidBits 4 gives 0x1234 >> 4 = 0x123, printed as DEC 291 and HEX
						// 123.
						if (this.ValidBits != 8)
						{
							credential >>= (8 - this.ValidBits);
						}

						sb.AppendLine($"{Indent}{Indent}├ DEC: {credential}");
						sb.AppendLine($"{Indent}{Indent}└ HEX: {Convert.ToString(credential, 16).ToUpper()}");

					}

					break;
				case CredentialBlockType.SOURCE_DETAILS:
					// UNKNOWN is passed as the fallback value, and the out index from
					// ReadEnum2Bytes is not used afterwards.
					var source = this.ReadEnum2Bytes<CardTypeAndDetails>(this.Data!, 0, out int idx, CardTypeAndDetails.UNKNOWN);
					sb.AppendLine($"{Indent}{Indent}└ SOURCE_DETAILS: {source}");

					break;
			}

			return sb.ToString();
		}
	}

	public class DeviceDefinition
	{
		public String? DeviceIdentity { get; set; }
		public String? Host { get; set; }
		public ProductClass DeviceType { get; set; }
	}

	public class DeviceGroupID
	{
		public String? Origin { get; private set; }
		public Int32 ID { get; private set; }

		/// <summary>
		/// Takes at least six hex digits and keeps the input as Origin, e.g. "00A1B2" gives ID
		/// 41394; null or empty input throws ArgumentNullException, shorter input throws
		/// ArgumentOutOfRangeException, and non-hex text makes Convert.ToInt32 throw.
		/// </summary>
		public static DeviceGroupID Parse(String hex)
		{
			if (String.IsNullOrEmpty(hex))
			{
				throw new ArgumentNullException(nameof(hex));
			}

			if (hex.Length < 6)
			{
				throw new ArgumentOutOfRangeException(nameof(hex));
			}

			var id = Convert.ToInt32(hex, 16);

			return new DeviceGroupID
			       {
				       Origin = hex,
				       ID = id
			       };
		}

		/// <summary>
		/// Reverses Parse for non-negative IDs by padding to at least six upper-case digits, so
		/// 41394 becomes "00A1B2".
		/// </summary>
		public static String ToHex(Int32 deviceGroupID)
		{
			return deviceGroupID.ToString("X6");
		}
	}

	public class DeviceID
	{
		public String? DeviceAsString { get; private set; }
		public Byte[]? Device { get; private set; }
		public String? MacAddress { get; private set; }
		public String? DeviceGroupID { get; private set; }
		public Int32 ID { get; set; }

		/// <summary>
		/// Requires exactly 24 hex characters, which is 12 bytes.
		/// </summary>
		public static DeviceID Parse(String? hex)
		{
			if (String.IsNullOrEmpty(hex))
			{
				throw new ArgumentNullException(nameof(hex));
			}

			if (hex.Length != 24)
			{
				throw new ArgumentOutOfRangeException(nameof(hex));
			}
			// MacAddress is the first 16 characters and the group ID is characters 10 to 15, so
			// the two overlap in their last six characters.
			var macAddress = hex[..16];
			var deviceGroupID = hex.Substring(10, 6);
			var id = Convert.ToInt32(deviceGroupID, 16);
			// Keeping every even index yields 12 items, and the Select index i then takes the
			// two-character pair at i*2, giving the 12 bytes in order.
			var result = hex.Where((_, i) => i % 2 == 0)
			                .Select((_, i) => Convert.ToByte(hex.Substring(i * 2, 2), 16))
			                .ToArray();
			return new DeviceID
			       {
				       DeviceAsString = hex,
				       Device = result,
				       MacAddress = macAddress,
				       DeviceGroupID = deviceGroupID,
				       ID = id
			       };
		}

		public override string ToString()
		{
			return $"{ID} | {this.DeviceGroupID} | {MacAddress}";
		}
	}

	public class DeviceParameterNotificationBlock
	{
		public String? Name { get; set; }
		public DeviceParameterType Type { get; set; }
		public Object? Value { get; set; }
		public Status Result { get; set; }
	}

	public class DoorStateNotification
	{
		public Byte PDUID { get; set; }
		public String? DeviceGroupID { get; set; }
		public LanlatoDoorState State { get; set; }
	}

	public class Timing
	{
		public TimingMode Mode { get; set; }
		public UInt32 Time { get; set; }
	}
}
