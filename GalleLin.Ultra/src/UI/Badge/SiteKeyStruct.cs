/*
 * Holds a decoded site key as a 16-bit serial ID, an array of 32-bit user-data words and a 16-bit
 * CRC, all little-endian. The public constructor reads a decrypted buffer, and ToBytes rebuilds
 * the bytes so the CRC can be checked over all of them.
 */
using System;
using System.Runtime.InteropServices;

namespace GalleLin.Ultra.UI.Badge
{
    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct SiteKeyStruct
    {
        public UInt16 SerialID;
        public UInt32[] UserData;
        public UInt16 crc;

        /// <summary>
        /// Gives the byte size ToBytes produces: two bytes each for SerialID and crc plus four per
        /// word; for example, 5 words give 24 bytes.
        /// </summary>
        public int Length
        {
            get
            {
                return (sizeof(UInt16) + UserData.Length * sizeof(UInt32) + sizeof(UInt16));
            }
        }

        /// <summary>
        /// Writes every field low byte first with crc last, the order the zero-residue CRC check
        /// relies on.
        /// </summary>
        public byte[] ToBytes()
        {
            byte[] Data = new byte[Length];

            int i = 0;
            Data[i++] = (byte)(SerialID & 0xFF);
            Data[i++] = (byte)(SerialID >> 8);

            for (int j = 0; j < UserData.Length; j++)
            {
                Data[i++] = (byte)(UserData[j] & 0xFF);
                Data[i++] = (byte)((UserData[j] >> 8) & 0xFF);
                Data[i++] = (byte)((UserData[j] >> 16) & 0xFF);
                Data[i++] = (byte)((UserData[j] >> 24) & 0xFF);
            }
            Data[i++] = (byte)(crc & 0xFF);
            Data[i++] = (byte)(crc >> 8);

            return Data;
        }

        /// <summary>
        /// Reads crc from the two bytes right after the words, and reads one word fewer when the
        /// buffer's last two bytes are both zero. For example, a 24-byte buffer normally gives 5
        /// words with crc at bytes 22-23. If bytes 22 and 23 are zero, it gives 4 words and takes
        /// crc from bytes 18-19.
        /// </summary>
        public SiteKeyStruct(byte[] src)
        {
            int UserDataBytes = src.Length - sizeof(UInt16);

            if (src[UserDataBytes] == 0 && src[UserDataBytes + 1] == 0)
            {
                UserDataBytes -= sizeof(UInt32);
            }

            SerialID = (UInt16)(src[0] + (src[1] << 8));
            UserData = new UInt32[(UserDataBytes - sizeof(UInt16)) / sizeof(UInt32)];

            int srcIdx = sizeof(UInt16);
            for (int i = 0; i < UserData.Length; i++)
            {
                UserData[i] = src[srcIdx++];
                UserData[i] |= (uint)src[srcIdx++] << 8;
                UserData[i] |= (uint)src[srcIdx++] << 16;
                UserData[i] |= (uint)src[srcIdx++] << 24;
            }

            crc = src[srcIdx++];
            crc |= (UInt16)(src[srcIdx] << 8);
        }

        private SiteKeyStruct(byte[] src, int zeroCnt)
        {
            byte[] data = new byte[src.Length - zeroCnt];

            int UserDataBytes = src.Length - sizeof(UInt32);

            Array.Copy(src, data, UserDataBytes);
            Array.Copy(src, UserDataBytes + zeroCnt, data, UserDataBytes, sizeof(UInt32) - zeroCnt);

            SerialID = (UInt16)(data[0] + (data[1] << 8));
            UserData = new UInt32[(data.Length - sizeof(UInt32)) / sizeof(UInt32)];

            int srcIdx = sizeof(UInt16);
            for (int i = 0; i < UserData.Length; i++)
            {
                UserData[i] = data[srcIdx++];
                UserData[i] |= (uint)data[srcIdx++] << 8;
                UserData[i] |= (uint)data[srcIdx++] << 16;
                UserData[i] |= (uint)data[srcIdx++] << 24;
            }

            crc = data[srcIdx++];
            crc |= (UInt16)(data[srcIdx] << 8);
        }
    }
}
