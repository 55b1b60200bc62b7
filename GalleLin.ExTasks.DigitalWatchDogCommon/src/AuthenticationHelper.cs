/*
 * Builds a base64 login key from three chained MD5 digests: first of the lowercased user name,
 * realm and password, then of the method followed by a colon, and finally of those two hex digests
 * joined around the nonce. Each digest is written as 32 lowercase hex characters, and every string
 * is turned into bytes with ASCII encoding, so non-ASCII characters become '?' before hashing.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace  GalleLin.ExTasks.DigitalWatchDogCommon
{
    public static class AuthenticationHelper
    {
        public static string CalculateAuthDigestHash(string UserName, string Password,
                                                      string method,
                                                      string realm, string nonce)
        {
            // The lowercased name goes into both the first digest and the final encoded text, so
            // "Admin" and "admin" give the same key.
            string userName = UserName.ToLower();
            var ba = Encoding.ASCII.GetBytes(userName + ":" + realm + ":" + Password);
            var hash = MD5.Create().ComputeHash(ba);
            StringBuilder hex = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
                hex.AppendFormat("{0:x2}", b);

            // Only the method and a colon are hashed here, with no URI after the colon.
            var ap2 = Encoding.ASCII.GetBytes(method + ":" );
            var hash2 = MD5.Create().ComputeHash(ap2);
            StringBuilder hex2 = new StringBuilder(hash2.Length * 2);
            foreach (byte b in hash2)
                hex2.AppendFormat("{0:x2}", b);

            // Gives text like "<32 hex>:<nonce>:<32 hex>", which is hashed again below.
            string responseHash = hex + ":" + nonce + ":" +
                                  hex2;
            var responseBa = Encoding.ASCII.GetBytes(responseHash);
            var hash3 = MD5.Create().ComputeHash(responseBa);
            StringBuilder hex3 = new StringBuilder(hash3.Length * 2);
            foreach (byte b in hash3)
                hex3.AppendFormat("{0:x2}", b);

            var ret64 = hex3.ToString();
            // For user "Admin" the encoded text is "admin:<nonce>:<32 hex chars>".
            return base64($"{userName}:{nonce}:{ret64}");

        }





        private static string base64(string source)
        {
            Byte[] tt = System.Text.Encoding.ASCII.GetBytes(source);
            return Convert.ToBase64String(tt);
        }


        private static string MD5_Hex(string source)
        {
            var ba = Encoding.ASCII.GetBytes(source);
            var hash = MD5.Create().ComputeHash(ba);
            string hex = "";
            foreach (byte b in hash)
                hex+=b.ToString("x2");
            return hex;
        }
    }
}
