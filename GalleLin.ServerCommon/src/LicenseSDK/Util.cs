/*
 * Helpers for license key strings: a table-driven 16-bit CRC, byte copying between blittable
 * structs and arrays, and grouping of codes into four-character blocks. IsInputStringValid uses
 * the CRC to check that the last two hex characters of an entered string match a one-byte fold of
 * the CRC of the rest.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Transactions;
using System.Security.Cryptography;

namespace GalleLin.ServerCommon.LicenseSDK
{
    public static class Util
    {
        public class Crc16
        {
            /// <summary>
            /// Builds the 256-entry lookup table once: each byte value is shifted right eight
            /// times, and the polynomial is XORed in whenever a set low bit falls out.
            /// </summary>
            static Crc16()
            {
                tab = new ushort[256];
                for (ushort i = 0; i < 256; i++)
                {
                    crc = i;
                    for (int j = 0; j < 8; j++)
                    {
                        if ((crc & 0x0001) > 0)
                        {
                            crc = (ushort)((crc >> 1) ^ crcpoly);
                        }
                        else
                        {
                            crc = (ushort)(crc >> 1);
                        }
                    }
                    tab[i] = crc;
                }
            }
            public static ushort update(byte b, ushort crc)
            {
                // Processes one byte: it takes the table entry for the low byte of crc XOR b and
                // XORs it with the remaining high byte.
                crc = (ushort)(tab[(crc ^ b) & 0xff] ^ ((crc >> 8) & 0xff));
                return crc;
            }

            public static ushort calc(byte[] buf, int Length)
            {
                ushort crc = 0xffff;

                for (int i = 0; i < Length; i++)
                    crc = update(buf[i], crc);

                return crc;
            }

            public static ushort calc(byte[] buf)
            {
                return calc(buf, buf.Length);
            }

            public static ushort calc(string buf, int Length)
            {
                ushort crc = 0xffff;

                for (int i = 0; i < Length; i++)
                {
                    // Only the low byte of each char is used, so a char of 0x100 counts as 0x00.
                    crc = update((byte)((int)buf[i] & 0xff), crc);
                }
                return crc;
            }

            public static ushort calc(string buf)
            {
                return calc(buf, buf.Length);
            }

            static ushort[] tab;
            /// <summary>
            /// Scratch value used only while the static constructor fills tab; update and calc use
            /// their own local or parameter crc.
            /// </summary>
            static ushort crc;
            /// <summary>
            /// 0x8408 is 0x1021 with its 16 bits reversed, which matches the right-shifting table.
            /// </summary>
            const ushort crcpoly = 0x8408;
        }


        // Convert an object to a byte array
        public static byte[] StructToByte(object obj)
        {
            GCHandle gch = GCHandle.Alloc(obj, GCHandleType.Pinned);
            IntPtr pBuffer = gch.AddrOfPinnedObject();
            byte[] data = new byte[Marshal.SizeOf(obj)];
            Marshal.Copy(pBuffer, data, 0, data.Length);
            gch.Free();
            return data;
        }

        public static T ByteToStruct<T>(byte[] buf) where T : struct
        {
            object _return = new T();
            GCHandle gch = GCHandle.Alloc(_return, GCHandleType.Pinned);
            IntPtr pBuffer = gch.AddrOfPinnedObject();
            // Copies from buf starting at SizeOf(T) minus buf.Length. With a buffer exactly the
            // size of T, such as 8 bytes for SiteCodeStruct, the start is 0 and every byte lands
            // in the pinned boxed value.
            Marshal.Copy(buf, Marshal.SizeOf(_return) - buf.Length, pBuffer, buf.Length);
            gch.Free();
            return (T)_return;
        }

        /// <summary>
        /// Sites/SiteKey: Divides 128-bit SiteCode string to string sets, divided by space, 4 symbols each.
        /// </summary>
        public static string SplitString(string str)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            // For example, "ABCDEFGHIJ" becomes "ABCD EFGH IJ", and Trim drops the trailing space.
            for (int i = 0; i < str.Length; i = i + 4)
            {
                result.Append(str.Substring(i, Math.Min(4, str.Length - i)));
                result.Append(" ");
            }
            return result.ToString().Trim();
        }
        /// <summary>
        /// Inverse of SplitString: removes every space and tab.
        /// </summary>
        public static string UnsplitString(string str)
        {
            return str.Replace(" ", "").Replace("\t", "");
        }
        public static bool IsInputStringValid(string Str)
        {
            // Validate the crc
            int crc = Crc16.calc(Str, Str.Length - 2);
            // Folds the 16-bit CRC into one byte, so 0x1234 gives 0x12 ^ 0x34 = 0x26, which is
            // compared with "26". Strings of two or fewer characters return false, and lowercase
            // hex never matches X2.
            crc = ((crc >> 8) ^ crc) & 0xff;
            string cs = $"{crc:X2}";

            return Str.Length > 2 && Str.Substring(Str.Length - 2) == cs;
        }
    }
}
