/*
 * Counts the set bits of a BigInteger by testing the lowest bit and shifting right until zero,
 * then derives two parity flags from that count.
 */
using System.Numerics;

namespace GalleLin.Communicators.LanlatoCommunicator
{
	static internal class BigIntegerExtension
	{
		public static short Get1BitsCount(this BigInteger value)
		{
			short bits = 0;
			do
			{
				if ((value & BigInteger.One) == BigInteger.One)
					bits++;
				value = value >> 1;
			}
			while (value != BigInteger.Zero);

			return bits;
		}

		/// <summary>
		/// True when the set-bit count is odd; for example, 0b111 has 3 bits and gives true.
		/// </summary>
		public static bool IsEvenParity(this BigInteger value) => Get1BitsCount(value) % 2 == 1;

		public static bool IsOddParity(this BigInteger value) => Get1BitsCount(value) % 2 == 0;
	}
}
