/*
 * Frames protocol data units as a two-byte big-endian length header followed by a body whose first
 * byte is the PDUID. On the send side, subclasses override Build() and pass a lambda to
 * Build(Action) to append their payload, and SendPDU calls Build before it writes Data. On the
 * receive side, ReadPDU reads the header and then the body, each under its own two-minute limit,
 * and returns a PDU holding the whole frame. The protected helpers write the field encodings used
 * in payloads: UINTVAR numbers, length-prefixed IDs, booleans, enums and big-endian Int16.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PelvoMex.PDUs
{
    public class PDU
    {
        /// <summary>
        /// Size of the length header; Length counts it, PDULength does not.
        /// </summary>
        private const int PDU_LEN = 2;
        private const int PDU_LEN_MIN = 1;
        /// <summary>
        /// The header value must lie in 1..4096, so a received frame is at most 4098 bytes
        /// including the header.
        /// </summary>
        private const int PDU_LEN_MAX = 4096;

        public static String Indent = string.Empty.PadLeft(8);
        public static String IndSm = string.Empty.PadLeft(4);

        /// <summary>
        /// Total frame size in bytes, header included.
        /// </summary>
        public Int16 Length { get; set; }

        public byte[] Data { get; set; } = new byte[0];

        /// <summary>
        /// Example: Length 6 gives PDULength 4.
        /// </summary>
        public Int16 PDULength { get => (Int16)(Length - PDU_LEN); }

        public PDUID PDUID { get; set; }

        #region Send Readers
        /// <summary>
        /// Send PDU over SslStream
        /// </summary>
        /// <param name="sslStream"></param>
        /// <exception cref="InvalidDataException"></exception>
        public void SendPDU(SslStream sslStream)
        {
            // Build comes first so Data reflects the current properties; the base Build() does
            // nothing, so a plain PDU sends Data as it is.
            Build();

            if (Data == null) { throw new InvalidDataException("Data is null"); }

            sslStream.Write(Data, 0, Data.Length);
            sslStream.Flush();
        }

        /// <summary>
        /// Returns null when the header is at end of stream or out of range, or when the body can't
        /// be read in full; exceptions from the header read, such as cancellation, reach the
        /// caller.
        /// </summary>
        public static async Task<PDU> ReadPDU(SslStream sslStream, CancellationToken ct)
        {
            //Wait for Length
            var blockLen = await _FromSslStreamGetPduLength(sslStream, ct);

            if (blockLen == null || blockLen.Length <= 0 || blockLen.PDULength <= 0) { return null; };

            // Example: header 0x00 0x05 gives a 7-byte Data array.
            var packet = new PDU() { Length = (short)(blockLen.PDULength + PDU_LEN) };

            packet.Data = new byte[packet.Length];
            // The header bytes go first so that Data has the same layout Build produces.
            Array.Copy(blockLen.Data, 0, packet.Data, 0, blockLen.Length);

            var blockData = await _FromSslStreamGetFrame(sslStream, blockLen.PDULength, ct);

            if (blockData == null || blockData.Length <= 0) { return null; };

            // The body's first byte is the PDUID.
            packet.PDUID = (PDUID)blockData.Data[0];

            Array.Copy(blockData.Data, 0, packet.Data, PDU_LEN, blockData.Length);

            return packet;
        }

        private static async Task<PDUBlock> _FromSslStreamGetPduLength(SslStream sslStream, CancellationToken ct)
        {
            // The limit is linked to the caller's token, so either one cancels this read.
            using var readCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
            readCts.CancelAfter(TimeSpan.FromMinutes(2));

            var result = new PDUBlock();
            result.Data = new byte[PDU_LEN];

            // With throwOnEndOfStream false, a closed stream returns 0 bytes, which gives null.
            result.Length = await sslStream.ReadAtLeastAsync(result.Data, PDU_LEN, false, readCts.Token);

            if (result.Length <= 0) { return null; }

            result.PDULength = 0;

            // Big-endian: 0x01 0x2C gives 300, and 0x10 0x01 gives 4097, which the range check
            // turns into 0.
            result.PDULength = result.Data[0];
            result.PDULength <<= 8;
            result.PDULength |= result.Data[1];
            
            // Range check PDULength
            if (PDU_LEN_MIN > result.PDULength || PDU_LEN_MAX < result.PDULength)
            {
                // A 0 makes ReadPDU return null without reading the body.
                result.PDULength = 0;
            }

            return result;
        }

        private static async Task<PDUBlock> _FromSslStreamGetFrame(SslStream sslStream,
                                                                   short pduLength,
                                                                   CancellationToken ct)
        {
            using var readCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
            readCts.CancelAfter(TimeSpan.FromMinutes(2));

            try
            {
                var result = new PDUBlock();
                result.Data = new byte[pduLength];
                result.PDULength = pduLength;

                // The minimum equals the buffer size, so the body is filled exactly; an early end
                // of stream throws.
                result.Length = await sslStream.ReadAtLeastAsync(result.Data, pduLength, true, readCts.Token);

                return result;
            }
            catch { }

            // Any failure in the read, including the timeout or end of stream, comes here.
            return null;
        }

        /// <summary>
        /// PDULength is the declared body size, Length the bytes actually read, Data the buffer.
        /// </summary>
        private class PDUBlock
        {
            public Int16 PDULength = 0;
            public int Length = 0;
            public byte[] Data = null;
        }
        #endregion

        /// <summary>
        /// Cuts str into chunkSize pieces with a shorter last piece; for example, 100 characters at
        /// 48 give 48, 48 and 4.
        /// </summary>
        IEnumerable<string> _Split(string str, int chunkSize)
            => Enumerable.Range(0, (str.Length + chunkSize - 1) / chunkSize)
                         .Select(i => str.Substring(i * chunkSize, Math.Min(chunkSize, str.Length - i * chunkSize)));

        public virtual void Build() { }
        /// <summary>
        /// Example: a payload of 3 bytes gives a Data array of 6 bytes, Length 6, and header 0x00
        /// 0x04, the PDUID byte plus the payload.
        /// </summary>
        protected void Build(Action<List<byte>> build)
        {
            // The two zero bytes hold the header's place and are filled in once the length is
            // known.
            var buffer = new List<byte>() { 0, 0, (byte)PDUID };

            build(buffer);

            this.Data = buffer.ToArray();
            this.Length = (Int16)this.Data.Length;

            this.Data[0] = (byte)(this.PDULength >> 8);
            this.Data[1] = (byte)(this.PDULength & 0xFF);
        }

        #region Debug strings
        public String ToStringRaw()
        {
            var sb = new System.Text.StringBuilder("PDU RAW DATA\r\n");

            sb.AppendLine($"{Indent}├ PDU ID: {PDUID}");
            sb.AppendLine($"{Indent}├ PDULen: {PDULength} (Data length: {Length})");

            if (Data == null || Data.Length == 0)
            {
                sb.AppendLine($"{Indent}└ Data..: <no data>");
                return sb.ToString();
            }

            // Each byte becomes two hex digits and a space, so 16 bytes take 47 characters and fit
            // on one line.
            var str = BitConverter.ToString(Data).Replace('-', ' ');

            if (str.Length <= 48)
            {
                sb.AppendLine($"{Indent}└ Data..: {str}");
                return sb.ToString();
            }

            // Each 48-character line holds 16 bytes.
            var lines = _Split(str, 48);

            foreach (var line in lines)
            {
                sb.AppendLine(string.Empty.PadLeft(10) + line);
            }

            return sb.ToString();
        }

        public override string ToString()
        {
            return ToStringRaw();
        }
        #endregion

        #region Deserialize handlers
        /// <summary>
        /// Reads a big-endian ushort as TEnum; for example, 0x01 0x02 gives 258.
        /// </summary>
        public TEnum ReadEnum2Bytes<TEnum>(byte[] data, int startIndex, out int nextIndex, TEnum defaultValue = default(TEnum))
            where TEnum : Enum
        {
            // nextIndex moves on by 2 even when defaultValue is returned for null or short data.
            nextIndex = startIndex + 2;

            if (data == null || data.Length < startIndex + 2) { return defaultValue; }

            ushort b = data[startIndex];
            b <<= 8;
            b |= data[startIndex + 1];


            return (TEnum)Enum.ToObject(typeof(TEnum), b);
        }

        #endregion

        #region Serialize and Deserialize helpers

        protected byte[] _WriteUintVar(int value) => _WriteUintVar((long)value);
        protected byte[] _WriteUintVar(uint value) => _WriteUintVar((long)value);
        protected byte[] _WriteUintVar(long value)
        {
            // Values 0..127 take one byte with bit 7 clear.
            if (value < 128)
            {
                return new byte[] { (byte)value };
            }

            var list = new List<byte>();

            do
            {
                // Bit 6-0: Number part, if following bytes are available and bit 7 is set.
                var x = (byte)(value & 127);

                // Bit 7: Bit 7 is set if one following byte is part of data
                if (list.Any()) x |= (byte)(1 << 7);

                list.Add(x);

                value >>= 7;

            } while (value > 0);

            // Groups were collected low first; on the wire the high group goes first, as the
            // reader (PDUFactory._ReadUintVar) expects: 300 goes out as 0x82 0x2C.
            list.Reverse();
            return list.ToArray();
        }

        /// <summary>
        /// Writes a UINTVAR byte count followed by the ASCII bytes, so "AB" becomes 0x02 0x41 0x42.
        /// </summary>
        protected byte[] _WriteID(String deviceGroupID)
        {
            var imgOrg = Encoding.ASCII.GetBytes(deviceGroupID);
            var lenBytes = _WriteUintVar(imgOrg.Length);
            var result = new byte[imgOrg.Length + lenBytes.Length];

            Array.Copy(lenBytes, 0, result, 0, lenBytes.Length);
            Array.Copy(imgOrg, 0, result, lenBytes.Length, imgOrg.Length);

            return result;
        }

        protected byte[] _WriteDeviceID(String deviceID)
        {
            return StringToByteArray(deviceID);
        }


        /// <summary>
        /// true is written as 0xFF.
        /// </summary>
        protected byte _WriteBoolean(bool value) => value ? (byte)255 : (byte)0;

        protected byte _WriteEnum<TEnum>(TEnum @enum) where TEnum : Enum => (byte)Convert.ToInt64(@enum);

        protected byte[] _WriteEnum2Bytes<TEnum>(TEnum @enum) where TEnum : Enum
        {
            // Unboxing to UInt16 requires the enum's underlying type to be ushort.
            UInt16 value = (UInt16)(object)@enum;
            byte[] result = new byte[] { 0x00, (Byte)(value & 0xFF) };

            result[0] = (byte)(value >> 8);
            return result;
        }

        /// <summary>
        /// Big-endian two's complement: -2 becomes 0xFF 0xFE.
        /// </summary>
        protected byte[] _WriteInt16(Int16 value)
        {
            byte[] result = new byte[] { 0x00,  (Byte)(value & 0xFF) };

            result[0] = (byte)(value >> 8);
            return result;
        }

        /// <summary>
        /// Parses pairs of hex digits, so "0A1B" gives 0x0A 0x1B; the string needs an even length.
        /// </summary>
        protected byte[] StringToByteArray(string hex) =>
            Enumerable.Range(0, hex.Length)
                      .Where(x => x % 2 == 0)
                      .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                      .ToArray();
        #endregion
    }
}
