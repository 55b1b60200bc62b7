/*
 * Packs a license key record into a little-endian byte layout and parses it back: a 16-bit serial,
 * a run of 32-bit data words, then a 16-bit checksum. ToBytes and the public constructor use the
 * same order, so the Length property always matches the size ToBytes writes.
 */
using System.Runtime.InteropServices;

namespace GalleLin.ServerCommon.LicenseSDK
{
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct SiteKeyStruct
    {
        public ushort SerialID;    // Serial number from License
        public uint[] UserData;    // License info
        public ushort crc;             // Checksum

        /// <summary>
        /// Gives the byte count of the packed record, for example 12 for two data words (2 + 8 +
        /// 2); it needs UserData set, and a default instance has it null.
        /// </summary>
        public int Length
        {
            get
            {
                return 2 + 4 * UserData.Length + 2;
            }
        }

        public byte[] ToBytes()
        {
            byte[] buf = new byte[Length];
            int write = 0;
            // Each multi-byte value is written low byte first, and the byte-array constructor
            // reads it back the same way.
            buf[write++] = unchecked((byte)(SerialID >> 0));
            buf[write++] = unchecked((byte)(SerialID >> 8));

            for (int i = 0; i < UserData.Length; i++)
            {
                buf[write++] = unchecked((byte)(UserData[i] >> 0));
                buf[write++] = unchecked((byte)(UserData[i] >> 8));
                buf[write++] = unchecked((byte)(UserData[i] >> 16));
                buf[write++] = unchecked((byte)(UserData[i] >> 24));
            }

            buf[write++] = unchecked((byte)(crc >> 0));
            buf[write++] = unchecked((byte)(crc >> 8));

            return buf;
        }

        public SiteKeyStruct(byte[] src)
        {
            // When the last two bytes are both zero, the decoder stops four bytes earlier: a
            // 12-byte input ending in two zeros yields one word, takes the checksum from bytes 6
            // and 7, and leaves bytes 8 to 11 unread.
            int read = src.Length - 2;
            if (src[read] == 0 && src[read + 1] == 0)
                read -= 4;
            SerialID = unchecked((ushort)((src[0] + (src[1] << 8))));
            // Integer division drops any spare bytes, so the checksum is read from just after the
            // last whole word, not from the end of the input.
            UserData = new uint[(read - 2) / 4];
            int k = 2;
            for (int i = 0; i < UserData.Length; i++)
            {
                UserData[i] = src[k++];
                UserData[i] |= ((uint)src[k++]) << 8;
                UserData[i] |= ((uint)src[k++]) << 16;
                UserData[i] |= ((uint)src[k++]) << 24;
            }
            crc = (ushort)src[k++];
            crc = (ushort)(src[k] << 8 | crc);
        }

        private SiteKeyStruct(byte[] src, int zeroCnt)
        {
            // Removes zeroCnt bytes from the last four: for 14 bytes and zeroCnt 2 it keeps bytes
            // 0 to 9 and 12 to 13, so 12 bytes remain to decode as two words plus the checksum.
            byte[] bb = new byte[src.Length - zeroCnt];
            int crcOffset = src.Length - 4;
            Array.Copy(src, bb, crcOffset);
            Array.Copy(src, crcOffset + zeroCnt, bb, crcOffset, 4 - zeroCnt);

            SerialID = unchecked((ushort)((bb[0] + (bb[1] << 8))));
            UserData = new uint[(bb.Length - 4) / 4];
            int k = 2;
            for (int i = 0; i < UserData.Length; i++)
            {

                UserData[i] = bb[k++];
                UserData[i] |= ((uint)bb[k++]) << 8;
                UserData[i] |= ((uint)bb[k++]) << 16;
                UserData[i] |= ((uint)bb[k++]) << 24;

            }
            crc = (ushort)bb[k++];
            crc = (ushort)(bb[k] << 8 | crc);
        }
    }
}
