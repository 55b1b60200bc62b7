using System.Globalization;
using System.Numerics;

namespace GalleLin.Ultra.UI.Badge
{
    /// <summary>
    /// The non-negative big integer the licence code works with (the client copy of 049's LicenseSDK, which the client does not reference), on top of System.Numerics.BigInteger.
    /// Bytes are read and written most significant first; hex text is upper case without leading zeros.
    /// </summary>
    public class LargeInteger
    {
        private readonly BigInteger value;

        public LargeInteger()
        {
            value = BigInteger.Zero;
        }

        public LargeInteger(long value)
        {
            this.value = value;
        }

        public LargeInteger(byte[] data)
        {
            value = new BigInteger(data, isUnsigned: true, isBigEndian: true);
        }

        /// <summary>
        /// Radix 10 or 16; text that is not a number of that radix, an empty one too, throws.
        /// </summary>
        public LargeInteger(string text, int radix)
        {
            if (text.Length == 0)
            {
                throw new FormatException("No digits.");
            }
            value = radix switch
            {
                10 => BigInteger.Parse(text, NumberStyles.None, CultureInfo.InvariantCulture),
                // The leading 0 keeps a first digit of 8 or more from reading as a sign.
                16 => BigInteger.Parse("0" + text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture),
                _ => throw new ArgumentOutOfRangeException(nameof(radix))
            };
        }

        private LargeInteger(BigInteger value)
        {
            this.value = value;
        }

        public static implicit operator LargeInteger(long value) => new LargeInteger(value);

        public static LargeInteger operator &(LargeInteger a, LargeInteger b) => new LargeInteger(a.value & b.value);
        public static LargeInteger operator |(LargeInteger a, LargeInteger b) => new LargeInteger(a.value | b.value);
        public static LargeInteger operator ^(LargeInteger a, LargeInteger b) => new LargeInteger(a.value ^ b.value);
        public static LargeInteger operator -(LargeInteger a, LargeInteger b) => new LargeInteger(a.value - b.value);
        public static LargeInteger operator <<(LargeInteger a, int shift) => new LargeInteger(a.value << shift);
        public static LargeInteger operator >>(LargeInteger a, int shift) => new LargeInteger(a.value >> shift);
        public static bool operator ==(LargeInteger a, LargeInteger b) => a.value == b.value;
        public static bool operator !=(LargeInteger a, LargeInteger b) => a.value != b.value;
        public static bool operator >=(LargeInteger a, LargeInteger b) => a.value >= b.value;
        public static bool operator <=(LargeInteger a, LargeInteger b) => a.value <= b.value;

        public LargeInteger modPow(LargeInteger exponent, LargeInteger modulus)
        {
            return new LargeInteger(BigInteger.ModPow(value, exponent.value, modulus.value));
        }

        /// <summary>
        /// The number of bits up to the highest one set; 0 for zero.
        /// </summary>
        public int bitCount()
        {
            return (int)value.GetBitLength();
        }

        public byte[] getBytes()
        {
            return value.ToByteArray(isUnsigned: true, isBigEndian: true);
        }

        public string ToHexString()
        {
            string hex = value.ToString("X", CultureInfo.InvariantCulture).TrimStart('0');
            return hex.Length == 0 ? "0" : hex;
        }

        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public override bool Equals(object? obj)
        {
            return obj is LargeInteger other && value == other.value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }
    }
}
