/*
 * Holds an audit trail notification received from the server, with its device, sequence number,
 * message type, timestamp, access decision and credential blocks. Its fields are filled in
 * elsewhere. It also converts the raw timestamp to UTC and local times and prints everything, one
 * line per credential block.
 */
using System;
using System.Text;

namespace PelvoMex.PDUs
{
    /// <summary>
    /// 6.74.3. NTF Audit trail message
    /// This notification sends new audit trail messages to the alarm server. The client has
    /// to aknowledge the messages with a packet sequence number.
    /// </summary>
    public class PDUAuditTrailNotification : PDU
    {
        public String Device
        {
            // Renders DeviceID as hex without separators, so 0x0A 0x1B reads "0A1B"; the setter
            // parses such a string back into bytes.
            get => BitConverter.ToString(DeviceID).Replace("-", "");
            set => DeviceID = StringToByteArray(value);
        }
        public byte[] DeviceID { get; set; } = new byte[0];

        public UInt16 PacketSequenceNumber { get; set; }
        public AuditTrailMessageType MessageType { get; set; }
        public Int64 TimeStamp { get; set; }

        /// <summary>
        /// TimeStamp counts seconds from 2000-01-01 UTC, so 86400 gives 2000-01-02 00:00 UTC.
        /// </summary>
        public DateTime TimeStampUTC => (new DateTime(2000, 01, 01, 00, 00, 00, DateTimeKind.Utc))
                                          .AddSeconds(TimeStamp);

        public DateTime TimeStampLocal => TimeStampUTC.ToLocalTime();

        public AccessDecision AccessDecision { get; set; }

        public CredentialBlock[] Credential { get; set; } = new CredentialBlock[0];

        #region ToString
        public override string ToString()
        {
            var sb = new StringBuilder($"{PDUID}\r\n");

            sb.AppendLine($"{Indent}├ Device...........: {Device}");
            sb.AppendLine($"{Indent}├ Packet Sequence..: {PacketSequenceNumber}");
            sb.AppendLine($"{Indent}├ MessageType......: {MessageType}");
            sb.AppendLine($"{Indent}├ TimeStamp........: {TimeStamp}");
            sb.AppendLine($"{Indent}├ TimeStampUTC.....: {TimeStampUTC}");
            sb.AppendLine($"{Indent}├ TimeStampLocal...: {TimeStampLocal}");
            sb.AppendLine($"{Indent}├ AccessDecision...: {AccessDecision}");
            // The count line closes the tree; each block's own ToString follows it.
            sb.AppendLine($"{Indent}└ Credential.......: {Credential?.Length ?? 0}");

            if (Credential != null && Credential.Length != 0)
            {
                for (int i = 0; i < Credential.Length; i++)
                {
                    sb.AppendLine(Credential[i].ToString());
                }
            }

            return sb.ToString();
        }
        #endregion
    }
}
