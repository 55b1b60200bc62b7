/*
 * Holds a diagnostic trouble code notification for one device. It carries the DTC identifier, the
 * time as seconds since 1970-01-01 UTC, and three status flags. ToString prints the identifier's
 * category, type and source codes in hex, each with the description text that AttributeHelper
 * finds on the matching enum value.
 */
using System;
using System.Text;
using GalleLin.Common;
using PelvoMex.DTC;

namespace PelvoMex.PDUs
{
    public class PDUDtcNotification : PDU
    {

        public String Device
        {
            // Shows DeviceID as hex without separators; the setter expects an even-length hex
            // string.
            get => BitConverter.ToString(DeviceID).Replace("-", "");
            set => DeviceID = StringToByteArray(value);
        }

        public byte[] DeviceID { get; set; } = new byte[0];
        /// <summary>
        /// A new instance starts with a DTC value of 0 instead of null.
        /// </summary>
        public DTCID DTCID { get; set; } = new DTCID((ushort)0);

        public long DTCTime { get; set; }
        /// <summary>
        /// Unlike the audit trail timestamp, this one counts from 1970, so 86400 gives 1970-01-02
        /// 00:00 UTC.
        /// </summary>
        public DateTime DTCTimeUTC => (new DateTime(1970, 01, 01, 00, 00, 00, DateTimeKind.Utc))
                                       .AddSeconds(DTCTime);
        public DateTime DTCTimeLocal => DTCTimeUTC.ToLocalTime();

        public bool IsFailing { get; set; }
        public bool HasFailed { get; set; }
        public bool TestCompleted { get; set; }

        #region ToString
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder($"{PDUID}\r\n");

            sb.AppendLine($"{Indent}├ DeviceID.......: {Device}");
            // X2 sets a minimum of two digits, so larger values print with more digits.
            sb.AppendLine($"{Indent}├ DTCID..........: 0x{DTCID.Value.ToString("X2")}");
            sb.AppendLine($"{Indent}│{IndSm}├ DTC Category....: 0x{DTCID.CategoryID.ToString("X2")} = {AttributeHelper.GetDescriptionAttribute((Enum)DTCID.Category)}");
            sb.AppendLine($"{Indent}│{IndSm}├ DTC Type........: 0x{DTCID.TypeID.ToString("X2")} = {AttributeHelper.GetDescriptionAttribute((Enum)DTCID.Type)}");
            sb.AppendLine($"{Indent}│{IndSm}├ DTC Source......: 0x{DTCID.SourceID.ToString("X2")} = {AttributeHelper.GetDescriptionAttribute((Enum)DTCID.Source)}");
            sb.AppendLine($"{Indent}│{IndSm}└ DTC Enumeration.: 0x{DTCID.Enumeration.ToString("X2")}");
            sb.AppendLine($"{Indent}├ DTCTime........: {DTCTime}");
            sb.AppendLine($"{Indent}├ DTCTimeUTC.....: {DTCTimeUTC}");
            sb.AppendLine($"{Indent}├ DTCTimeLocal...: {DTCTimeLocal}");
            sb.AppendLine($"{Indent}├ IsFailing......: {IsFailing}");
            sb.AppendLine($"{Indent}├ HasFailed......: {HasFailed}");
            sb.AppendLine($"{Indent}└ TestCompleted..: {TestCompleted}");

            return sb.ToString();
        }
        #endregion
    }
}
