using System.Security.Cryptography;
using System.Text;

namespace GalleLin.Common.MobileLockOne
{
    public static class MD5Helper
    {
        /// <summary>
        /// The MD5 of the UTF-8 text as 32 lower-case hex digits, the form the lock cloud expects
        /// for passwords.
        /// </summary>
        public static string GetHash(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }
    }
}
