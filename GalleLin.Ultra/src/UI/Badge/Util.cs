/*
 * Provides helpers for the license codes: raw struct-to-byte copying, grouping hex text into
 * blocks of four and removing that grouping, and a table-driven CRC-16. IsInputStringValid checks
 * two trailing hex digits against the folded CRC of the rest, the same digits GetSiteCode appends.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace GalleLin.Ultra.UI.Badge
{
    public static class Util
    {
        /// <summary>
        /// Pins the object and copies Marshal.SizeOf bytes of its memory, so the result follows the
        /// in-memory layout. A struct argument is boxed, so fields changed on the caller's copy
        /// afterwards are not included.
        /// </summary>
        public static byte[] StructToByte(object obj)
        {
            GCHandle hObject = GCHandle.Alloc(obj, GCHandleType.Pinned);
            IntPtr pObject = hObject.AddrOfPinnedObject();
            byte[] buf = new byte[Marshal.SizeOf(obj)];
            Marshal.Copy(pObject, buf, 0, buf.Length);
            hObject.Free();

            return buf;
        }

        public static T ByteToStruct<T>(byte[] buf) where T : struct
        {
            object obj = new T();
            GCHandle hObject = GCHandle.Alloc(obj, GCHandleType.Pinned);
            IntPtr pObject = hObject.AddrOfPinnedObject();
            Marshal.Copy(buf, Marshal.SizeOf(obj) - buf.Length, pObject, buf.Length);

            hObject.Free();

            return (T)obj;
        }

        /// <summary>
        /// Groups the text into blocks of four separated by spaces; for example, "ABCDEFGHIJ"
        /// becomes "ABCD EFGH IJ". Trim removes the final space.
        /// </summary>
        public static string SplitString(string str)
        {
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < str.Length; i += 4)
            {
                builder.Append(str.Substring(i, Math.Min(4, str.Length - i)));
                builder.Append(" ");
            }

            return builder.ToString().Trim();
        }

        public static string UnsplitString(string str)
        {
            return str.Replace(" ", "").Replace("\t", "");
        }

        /// <summary>
        /// The expected digits are formatted as uppercase hex, so lowercase check digits fail, and
        /// strings of two characters or fewer fail as well.
        /// </summary>
        public static bool IsInputStringValid(string Str)
        {
            Int32 nCheckValue2;
            String CheckValue1;

            nCheckValue2 = Crc16.calc(Str, Str.Length - 2);
            nCheckValue2 = ((nCheckValue2 >> 8) ^ nCheckValue2) & 0xff;
            CheckValue1 = string.Format("{0:X2}", nCheckValue2);
            return (Str.Length > 2) && (Str.Substring(Str.Length - 2) == CheckValue1);
        }

        public class Crc16
        {
            private static UInt16[] tab;
            private static UInt16 crc;
            private const UInt16 crcpoly = 0x8408;
            /// <summary>
            /// Builds the table once by shifting each byte value right eight times and XORing in
            /// crcpoly whenever a one bit is shifted out; the static crc field is used only during
            /// this build.
            /// </summary>
            static Crc16()
            {
                tab = new UInt16[256];

                for (UInt16 i = 0; i < 256; i++)
                {
                    crc = i;
                    for (Int16 j = 0; j < 8; j++)
                    {
                        if ((crc & 0x0001) > 0)
                        {
                            crc = (UInt16)((crc >> 1) ^ crcpoly);
                        }
                        else
                        {
                            crc >>= 1;
                        }
                    }
                    tab[i] = crc;
                }
            }
            public static UInt16 update(byte b, UInt16 crc)
            {
                crc = (UInt16)(tab[((crc ^ b) & 0xFF)] ^ ((crc >> 8) & 0xFF));
                return crc;
            }
            /// <summary>
            /// Starts from 0xFFFF and applies no final XOR, which is why appending the CRC low byte
            /// first yields a zero result.
            /// </summary>
            public static UInt16 calc(byte[] buf, int Length)
            {
                UInt16 crc = 0xFFFF;

                for (int i = 0; i < Length; i++)
                {
                    crc = update(buf[i], crc);
                }

                return (crc);
            }
            public static UInt16 calc(byte[] buf)
            {
                return calc(buf, buf.Length);
            }
            /// <summary>
            /// Each char contributes only its low byte, which for hex digits is its ASCII code.
            /// </summary>
            public static UInt16 calc(string buf, int Length)
            {
                UInt16 crc = 0xFFFF;

                for (int i = 0; i < Length; i++)
                {
                    crc = update((byte)(buf[i] & 0xFF), crc);
                }

                return (crc);
            }
            public static UInt16 calc(string buf)
            {
                return calc(buf, buf.Length);
            }
        }

    }
}
