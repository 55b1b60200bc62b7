/*
 * Converts strings to and from bytes with ASCII encoding, so non-ASCII characters become '?' when
 * encoded.
 */
using System.Text;

namespace RALNERIX.Tellus.Common
{
	public static class Helper
	{

		public static string GetString(byte[] message)
		{
			return Encoding.ASCII.GetString(message, 0, message.Length);
		}

		public static byte[] GetBytes(string message)
		{
			return Encoding.ASCII.GetBytes(message);
		}
	}
}
