/*
 * Builds one outgoing controller frame as bytes, plus a readable debug text that is kept alongside
 * it. Start writes STX, the Append methods add fields as ASCII hex or decimal digits with the high
 * bit set unless passThru is on, and AppendEnd adds XOR checksums and ETX and publishes the bytes
 * in Buffer. StartPassthru wraps an inner frame addressed to a site: after its SOH, the bytes are
 * stored without the high bit, and AppendEnd closes them with their own checksum and EOT before
 * the outer one. The usual order is Start or StartPassthru, then the Append calls, then AppendEnd.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using GalleLin.Common;

namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    internal class RequestPacket
    {
        public enum ReplyMode
        {
            None,   // 응답없음.
            Site,   // 사이트번호에에서만 응답.
            Device, // 장치번호에에서만 응답.
            SiteGlobal,     // 사이트번호 대상 및 사이트 그룹메세지를 보고 응답.
        }

        /// <summary>
        /// Null until Start runs, so calling any Append method first throws.
        /// </summary>
        List<byte> buildBuffer = null;
        StringBuilder debugInfo = null;
        /// <summary>
        /// When false, each byte written through AppendChar gets bit 0x80 set. Protocol framing and
        /// passthru content are written with it true.
        /// </summary>
        bool passThru = false;
        IPacket packet;

        public RequestPacket(IPacket packet)
        {
            this.packet = packet;
        }

        public void Start(ReplyMode replyNeeded, int timeoutNeeded)
        {
            buildBuffer = new List<byte>();
            debugInfo = new StringBuilder();

            ReplyNeeded = replyNeeded;
            TimeoutNeeded = timeoutNeeded;

            // STX is the only byte written with passThru on here, so the start marker goes out
            // without the high bit.
            passThru = true;
            AppendProtocolChar(ProtocolChar.STX);
            passThru = false;
        }

        /// <summary>
        /// Outer header is STX, MSOM6 and the three-digit site. SOH then opens the inner frame, and
        /// passThru stays on for its content so those bytes are stored plain.
        /// </summary>
        public void StartPassthru(ushort wSite, ReplyMode replyNeeded, int timeoutNeeded)
        {
            Start(replyNeeded, timeoutNeeded);

            AppendProtocolChar(ProtocolChar.MSOM6);
            AppendSite( wSite);
            
            passThru = true;
            AppendProtocolChar(ProtocolChar.SOH);
        }

        /// <summary>
        /// E.g. '3' (0x33) is stored as 0xB3 when passThru is off. The debug text always shows the
        /// character without the high bit.
        /// </summary>
        public void AppendChar(byte c)
        {
            if (passThru == false)
            {
                c |= 0x80;
                if ((DCDSettings.Default.LogDetail & LogDetailEnum.HiBit) != 0)
                    debugInfo.Append('_');
            }

            debugInfo.Append((char)(c & 0x7F));
            buildBuffer.Add(c);
        }

        /// <summary>
        /// Every protocol character except STX is preceded by a separator in the debug text. ALT is
        /// sent as two hex digits rather than as one raw byte.
        /// </summary>
        public void AppendProtocolChar(ProtocolChar c)
        {
            if (c != ProtocolChar.STX)
                AppendSeparator();

            // protocol 문자는 unprintable 하므로 출력된 convert 문자열은 제거하고 
            // <protocol_name> 을 출력한다.
            int nPos = debugInfo.Length;

            if (c == ProtocolChar.ALT)
                AppendHex((byte)c, "-");    // debugInfo 에 separator 붙음
            else
                AppendChar((byte)c);

            // Removes the text that the byte append just wrote, so the <NAME> form below replaces
            // it.
            debugInfo.Remove(nPos, debugInfo.Length - nPos);

            if (passThru == false && (byte)c < 0x20)
            {
                if ((DCDSettings.Default.LogDetail & LogDetailEnum.HiBit) != 0)
                    debugInfo.Append('_');
            }

            debugInfo.AppendFormat("<{0}>", c);
        }

        /// <summary>
        /// Writes two decimal digits, meant for 0 to 99, e.g. 47 gives '4', '7'.
        /// </summary>
        public void AppendBcd(int c, string separator = "-")
        {
            AppendSeparator(separator);
            AppendChar(Hex(c / 10));
            AppendChar(Hex(c % 10));
        }

        /// <summary>
        /// Writes the byte as two hex digits, high nibble first, e.g. 0x5C gives '5', 'C'.
        /// </summary>
        public void AppendHex(byte c, string separator = "-")
        {
            AppendSeparator(separator);
            AppendChar(Hex(c >> 4));
            AppendChar(Hex(c & 0xF));
        }

        /// <summary>
        /// Writes only the low nibble as one hex digit.
        /// </summary>
        public void AppendSingle(byte c, string separator = "-")
        {
            AppendSeparator(separator);
            AppendChar(Hex(c & 0xF));
        }

        /// <summary>
        /// Writes three decimal digits, e.g. 123 gives '1', '2', '3'. The first digit passes
        /// through Hex twice, and this still works because the low nibble of ASCII '0' to '9' is
        /// the digit itself.
        /// </summary>
        public void AppendBoard(byte number)
        {
            AppendSingle(Hex(number / 100 % 10), "-");
            AppendBcd(number % 100, String.Empty);
        }

        public void AppendSite(ushort number)
        {
            AppendSingle(Hex(number / 100 % 10), "-");
            AppendBcd(number % 100, String.Empty);
        }

        /// <summary>
        /// Writes the low 24 bits as six hex digits, e.g. 0x12ABCD gives "12ABCD". Higher bits are
        /// dropped.
        /// </summary>
        public void AppendCode(uint code)
        {
            AppendHex((byte)(code >> 16), "-");
            AppendHex((byte)(code >> 8), String.Empty);
            AppendHex((byte)code, String.Empty);
        }

        /// <summary>
        /// Writes all 32 bits as eight hex digits: the top 24 through AppendCode, then the low
        /// byte, e.g. 9600 gives "00002580".
        /// </summary>
        public void AppendSpeed(uint speed)
        {
            AppendCode(speed >> 8);
            AppendHex((byte)speed, String.Empty);
        }
        /// <summary>
        /// Writes four decimal digits, e.g. 1234 gives 1, 2, 3, 4. Above 9999 only the last four
        /// digits remain.
        /// </summary>
        public void AppendPin(ushort pin)
        {
            AppendSingle((byte)(pin / 1000 % 10), "-");
            AppendSingle((byte)(pin / 100 % 10), String.Empty);
            AppendSingle((byte)(pin / 10 % 10), String.Empty);
            AppendSingle((byte)(pin % 10), String.Empty);
        }

        /// <summary>
        /// In passthru the inner checksum covers everything after SOH, and it is followed by EOT.
        /// The outer checksum then covers everything after STX, the inner checksum and EOT
        /// included. ETX is written plain.
        /// </summary>
        public void AppendEnd()
        {
            byte sum = 0;

            if (passThru)
            {
                // Index 6 is the first byte after STX, MSOM6, the three site digits and SOH.
                for (int i = 6; i < buildBuffer.Count; i++)
                {
                    sum ^= buildBuffer[i];
                }

                AppendHex(sum, "-");
                AppendProtocolChar(ProtocolChar.EOT);
                passThru = false;
            }

            sum = 0;

            for (int i = 1; i < buildBuffer.Count; i++)
            {
                sum ^= buildBuffer[i];
            }

            AppendHex(sum, "-");

            passThru = true;
            AppendProtocolChar(ProtocolChar.ETX);

            Buffer = buildBuffer.ToArray();
            // The builder is emptied once Buffer is set, so the next frame has to begin with Start
            // again.
            buildBuffer.Clear();
        }

        protected void AppendSeparator()
        {
            debugInfo.Append("-");
        }

        protected void AppendSeparator(String separator)
        {
            debugInfo.Append(separator);
        }

        public ReplyMode ReplyNeeded
        {
            get;
            private set;
        }

        public int TimeoutNeeded
        {
            get;
            private set;
        }

        /// <summary>
        /// Appends raw bytes as given, without the high bit. The debug text shows control and
        /// non-ASCII bytes as &lt;XX&gt;.
        /// </summary>
        public void AppendBuffer(byte[] p)
        {
            debugInfo.AppendFormat(" ({0} bytes:", p.Length);
            foreach (byte b in p)
            {
                if ((b <= 0x20) || (b > 0x7F))
                    debugInfo.AppendFormat("<{0:X2}>", b);
                else
                    debugInfo.AppendFormat("{0}", (char)b);

                buildBuffer.Add(b);
            }

            debugInfo.Append(") ");
        }

        /// <summary>
        /// Packs the flags most significant bit first, eight per byte, and writes each byte as two
        /// hex digits. E.g. size 10 with flags 0 and 9 set gives 0x80 then 0x40.
        /// </summary>
        public void AppendBits(bool[] src, int size)
        {
            int bytes = (size + 7) / 8;

            for (int i = 0; i < bytes; ++i)
            {
                byte b = 0;

                for (int j = 0; j < 8; ++j)
                {
                    int index = i * 8 + j;
                    if (index < size && src[index])
                    {
                        b |= (byte)(0x80 >> j);
                    }
                }
                AppendHex(b);
            }
        }

        public void AppendBits(bool[] src)
        {
            AppendBits(src, src.Length);
        }

        /// <summary>
        /// Each character is converted with Convert.ToByte, so a character above 255 throws.
        /// </summary>
        public void AppendString(string src)
        {
            AppendSeparator();
            foreach (char c in src)
            {
                AppendChar(Convert.ToByte(c));
            }
        }

        /// <summary>
        /// When a PIN is set, ALT comes before the timezone and the PIN. Without a PIN only the
        /// timezone follows the card.
        /// </summary>
        public void AppendUser(SENDUSERCODE userCode)
        {
            AppendCard(userCode);

            if (userCode.wUserPIN != 0)
            {
                AppendProtocolChar(ProtocolChar.ALT);
                AppendHex(userCode.bTimezone);
                AppendPin(userCode.wUserPIN);
            }
            else
            {
                AppendHex(userCode.bTimezone);
            }
        }


        /// <summary>
        /// The card number is formatted as at least twelve hex digits. The loop only looks at
        /// characters before the last twelve, so the number is never cut below twelve digits.
        /// </summary>
        public void AppendCard(SENDUSERCODE userCode)
        {
            AppendSingle((Byte)userCode.bSignifier);

            string str = userCode.FullCardNumber.ToString("X12");

            for (int i = 0; i < str.Length - 12; i++)
            {
                if (str[i] != '0')
                {
                    if (i > 0)
                    {
                        str = str.Substring(i);
                    }
                    break;
                }
            }

            AppendString(str);

            // string 그대로 붙이면 debugInfo 에 separator 가 없는 경우가 생김.
            debugInfo.Insert(debugInfo.Length - str.Length / 2, '-');
        }

        public override string ToString()
        {
            return packet.ToString() + "\n" + debugInfo.ToString();
        }

        public string ToShortString()
        {
            return packet.GetType().Name + " " + debugInfo.ToString();
        }

        public byte[] Buffer
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the ASCII hex digit for 0 to 15, e.g. 11 gives 'B'. For larger values it returns
        /// only the first digit, e.g. 26 ("1A") gives '1'.
        /// </summary>
        private byte Hex(int idx)
        {
            return Convert.ToByte(idx.ToString("X")[0]);
        }
    }
}
