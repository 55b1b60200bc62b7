using System.Text;

namespace GalleLin.Communicators.MercuryCommunicator
{
    public static class UnsafeConvert
    {
        /// <summary>
        /// Копирует не более len символов строки src в память dest
        /// </summary>
        /// <param name="dest"></param>
        /// <param name="src"></param>
        /// <param name="len">макс. число копируемых байт</param>
        public static unsafe void MemoryCopy(byte* dest, string src, uint len)
        {
            // Limits the copy to the smaller of the string length and len; no terminator is
            // written, so dest must hold at least len bytes.
            len = src.Length < len ? (uint)src.Length : len;

            // Non-ASCII characters become '?', one byte per character, so the byte count equals
            // src.Length.
            byte[] bytes = Encoding.ASCII.GetBytes(src);
            for (int i = 0; i < len; i++)
                dest[i] = bytes[i];
        }
    }
}
