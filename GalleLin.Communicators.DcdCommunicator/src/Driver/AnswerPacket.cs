using System;
using System.Text;

namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    /// <summary>
    /// A controller's answer as read from the channel: a single ACK or NAK byte, or a frame built
    /// like a request (RequestPacket): STX, protocol char, site, data, checksum as two hex digits,
    /// ETX. The checksum is the XOR of all bytes after STX up to it. Data characters may come with
    /// the high bit set, as the driver sends them; the Get* readers drop that bit. The readers
    /// count positions from Offset, which is 0 unless a caller moves it.
    /// </summary>
    internal class AnswerPacket
    {
        public enum ParseRet
        {
            None,
            ACK,
            NAK,
            Packet,
        }

        public const int MaxSize = 1024;

        public byte[] Buffer { get; } = new byte[MaxSize];
        public int Length { get; set; }
        public int Offset { get; set; }
        public int Free => Buffer.Length - Length;
        public bool IsValid { get; private set; }
        public ParseRet ParseResult { get; private set; }

        public void Clear()
        {
            Length = 0;
            Offset = 0;
            IsValid = false;
            ParseResult = ParseRet.None;
        }

        public void Copy(AnswerPacket source)
        {
            Array.Copy(source.Buffer, Buffer, source.Length);
            Length = source.Length;
            Offset = 0;
            IsValid = source.IsValid;
            ParseResult = source.ParseResult;
        }

        /// <summary>
        /// Called after each read: the answer is complete (valid) once it is an ACK or NAK byte,
        /// or a frame from STX to ETX.
        /// </summary>
        public void Parse()
        {
            IsValid = false;
            ParseResult = ParseRet.None;
            if (Length == 0)
            {
                return;
            }
            switch ((ProtocolChar)Buffer[0])
            {
                case ProtocolChar.ACK:
                    ParseResult = ParseRet.ACK;
                    IsValid = true;
                    break;
                case ProtocolChar.NAK:
                    ParseResult = ParseRet.NAK;
                    IsValid = true;
                    break;
                case ProtocolChar.STX:
                    if (Length > 1 && Buffer[Length - 1] == (byte)ProtocolChar.ETX)
                    {
                        ParseResult = ParseRet.Packet;
                        IsValid = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// True for a complete frame whose checksum matches; false for ACK, NAK, an empty or a
        /// broken answer.
        /// </summary>
        public bool IsCrcOK
        {
            get
            {
                if (ParseResult != ParseRet.Packet || Length < 4)
                {
                    return false;
                }
                byte sum = 0;
                for (int i = 1; i < Length - 3; i++)
                {
                    sum ^= Buffer[i];
                }
                return TryHex(Length - 3, 2, out int crc) && crc == sum;
            }
        }

        public ProtocolChar GetProtocolChar(int position)
        {
            return (ProtocolChar)Buffer[Offset + position];
        }

        /// <summary>
        /// The character at the position, without the high bit.
        /// </summary>
        public byte GetByte(int position)
        {
            return (byte)(Buffer[Offset + position] & 0x7F);
        }

        /// <summary>
        /// One hex digit.
        /// </summary>
        public byte GetSingle(int position)
        {
            return (byte)Hex(Offset + position, 1);
        }

        /// <summary>
        /// Two hex digits.
        /// </summary>
        public byte GetHex(int position)
        {
            return (byte)Hex(Offset + position, 2);
        }

        public int GetHex4(int position)
        {
            return Hex(Offset + position, 4);
        }

        public int GetHex6(int position)
        {
            return Hex(Offset + position, 6);
        }

        /// <summary>
        /// Two decimal digits, "59" giving 59.
        /// </summary>
        public int GetBcd2(int position)
        {
            return GetSingle(position) * 10 + GetSingle(position + 1);
        }

        /// <summary>
        /// A board number as AppendBoard writes it: the hundreds digit, then two decimal digits.
        /// </summary>
        public int GetBoard(int position)
        {
            return GetSingle(position) * 100 + GetBcd2(position + 1);
        }

        /// <summary>
        /// A site number as AppendSite writes it.
        /// </summary>
        public ushort GetSite(int position)
        {
            return (ushort)GetBoard(position);
        }

        /// <summary>
        /// The bytes as text: printable characters as they are, others as &lt;XX&gt;.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            for (int i = 0; i < Length; i++)
            {
                byte b = Buffer[i];
                char c = (char)(b & 0x7F);
                if (c > 0x20 && c < 0x7F && b != (byte)ProtocolChar.ALT)
                {
                    builder.Append(c);
                }
                else
                {
                    builder.AppendFormat("<{0:X2}>", b);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Throws FormatException for a character that is not a hex digit.
        /// </summary>
        private int Hex(int index, int digits)
        {
            if (!TryHex(index, digits, out int value))
            {
                throw new FormatException(string.Format("Invalid hex digits at {0} in answer {1}", index, this));
            }
            return value;
        }

        private bool TryHex(int index, int digits, out int value)
        {
            value = 0;
            if (index < 0 || index + digits > Length)
            {
                return false;
            }
            for (int i = index; i < index + digits; i++)
            {
                char c = (char)(Buffer[i] & 0x7F);
                int digit = c >= '0' && c <= '9' ? c - '0'
                    : c >= 'A' && c <= 'F' ? c - 'A' + 10
                    : c >= 'a' && c <= 'f' ? c - 'a' + 10
                    : -1;
                if (digit < 0)
                {
                    return false;
                }
                value = value * 16 + digit;
            }
            return true;
        }
    }
}
