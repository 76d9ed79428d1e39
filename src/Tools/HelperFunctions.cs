using System;
using System.Numerics;
using System.Text;

namespace Agilent.BRARENIA.SPT.Tools
{
    /// <summary>
    /// Conversions between bit strings and the codings the value controls show. A bit string is
    /// text of '0' and '1', most significant bit first.
    /// </summary>
    public static class HelperFunctions
    {
        private const string hexDigits = "0123456789ABCDEF";

        /// <summary>
        /// true for a non-empty string of only '0' and '1'
        /// </summary>
        public static bool ValueIsBin(string value)
        {
            return consistsOf(value, "01");
        }

        /// <summary>
        /// true for a non-empty string of only hex digits, in either case
        /// </summary>
        public static bool ValueIsHex(string value)
        {
            return consistsOf(value, "0123456789abcdefABCDEF");
        }

        /// <summary>
        /// true for a non-empty string of only decimal digits
        /// </summary>
        public static bool ValueIsDec(string value)
        {
            return consistsOf(value, "0123456789");
        }

        /// <summary>
        /// pads with '0' on the left up to length, or keeps the last length characters (the low bits)
        /// </summary>
        public static string SetToBitLength(string bits, int length)
        {
            if (bits.Length >= length)
            {
                return bits.Substring(bits.Length - length);
            }
            return bits.PadLeft(length, '0');
        }

        /// <summary>
        /// one hex digit per four bits counted from the right, so 10 bits give 3 digits
        /// </summary>
        public static string BinStringToHexString(string bits)
        {
            int digits = (bits.Length + 3) / 4;
            bits = bits.PadLeft(digits * 4, '0');
            StringBuilder hex = new StringBuilder(digits);
            for (int i = 0; i < digits; i++)
            {
                hex.Append(hexDigits[Convert.ToInt32(bits.Substring(i * 4, 4), 2)]);
            }
            return hex.ToString();
        }

        /// <summary>
        /// four bits per hex digit, all kept: "1F" gives "00011111"
        /// </summary>
        public static string HexStringToBinaryString(string hex)
        {
            StringBuilder bits = new StringBuilder(hex.Length * 4);
            foreach (char c in hex)
            {
                int nibble = hexDigits.IndexOf(char.ToUpperInvariant(c));
                if (nibble < 0)
                {
                    throw new FormatException("\"" + hex + "\" is not a hexadecimal number");
                }
                bits.Append(Convert.ToString(nibble, 2).PadLeft(4, '0'));
            }
            return bits.ToString();
        }

        /// <summary>
        /// the shortest bit string of a decimal number: "256" gives "100000000", "0" gives "0"
        /// </summary>
        public static string DecStringToBinaryString(string dec)
        {
            BigInteger value = BigInteger.Parse(dec, System.Globalization.CultureInfo.InvariantCulture);
            if (value.IsZero)
            {
                return "0";
            }
            StringBuilder bits = new StringBuilder();
            while (!value.IsZero)
            {
                bits.Insert(0, value.IsEven ? '0' : '1');
                value >>= 1;
            }
            return bits.ToString();
        }

        /// <summary>
        /// the decimal text of a bit string, without leading zeros
        /// </summary>
        public static string BinStringToDecString(string bits)
        {
            BigInteger value = BigInteger.Zero;
            foreach (char c in bits)
            {
                value <<= 1;
                if (c == '1')
                {
                    value += 1;
                }
            }
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// byte[significantBits] of 0 and 1, the least significant bit at index 0
        /// </summary>
        public static byte[] BinStringToBitArray(string bits, int significantBits)
        {
            bits = SetToBitLength(bits, significantBits);
            byte[] array = new byte[significantBits];
            for (int i = 0; i < significantBits; i++)
            {
                array[i] = (byte)(bits[significantBits - 1 - i] == '1' ? 1 : 0);
            }
            return array;
        }

        /// <summary>
        /// byte[significantBits] read from binary text right-aligned to significantBits; index 0 is
        /// the leftmost position. X gives 1, Y gives 2, anything else 0.
        /// </summary>
        public static byte[] BinStringToMaskArray(string text, ushort significantBits)
        {
            text = SetToBitLength(text, significantBits);
            byte[] mask = new byte[significantBits];
            for (int i = 0; i < significantBits; i++)
            {
                mask[i] = maskFlag(text[i]);
            }
            return mask;
        }

        /// <summary>
        /// byte[significantBits] read from hex text: the last character covers the last four
        /// positions, the first only the leftover high ones. X gives 1, Y gives 2 and '$' gives 4 on
        /// each position a character covers, a digit 0.
        /// </summary>
        public static byte[] HexStringToMaskArray(string text, ushort significantBits)
        {
            byte[] mask = new byte[significantBits];
            for (int k = 0; k < text.Length; k++)
            {
                char c = text[text.Length - 1 - k];
                byte flag = (c == '$') ? (byte)4 : maskFlag(c);
                for (int position = significantBits - 4 * (k + 1); position < significantBits - 4 * k; position++)
                {
                    if (position >= 0)
                    {
                        mask[position] = flag;
                    }
                }
            }
            return mask;
        }

        /// <summary>
        /// bitwise AND, the shorter string right-aligned with leading zeros
        /// </summary>
        public static string BinStringAnd(string a, string b)
        {
            return combine(a, b, (x, y) => x && y);
        }

        /// <summary>
        /// bitwise OR, the shorter string right-aligned with leading zeros
        /// </summary>
        public static string BinStringOr(string a, string b)
        {
            return combine(a, b, (x, y) => x || y);
        }

        /// <summary>
        /// bitwise XOR, the shorter string right-aligned with leading zeros
        /// </summary>
        public static string BinStringXOr(string a, string b)
        {
            return combine(a, b, (x, y) => x != y);
        }

        /// <summary>
        /// two's complement negation within the string's own length: "0001" gives "1111"
        /// </summary>
        public static string BinStringNeg(string bits)
        {
            char[] result = new char[bits.Length];
            bool carry = true;
            // Inverting and adding one, from the least significant bit up.
            for (int i = bits.Length - 1; i >= 0; i--)
            {
                bool bit = bits[i] != '1';
                result[i] = (bit != carry) ? '1' : '0';
                carry = bit && carry;
            }
            return new string(result);
        }

        private static bool consistsOf(string value, string validChars)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            foreach (char c in value)
            {
                if (validChars.IndexOf(c) == -1)
                {
                    return false;
                }
            }
            return true;
        }

        private static byte maskFlag(char c)
        {
            if (c == 'X' || c == 'x')
            {
                return 1;
            }
            if (c == 'Y' || c == 'y')
            {
                return 2;
            }
            return 0;
        }

        private static string combine(string a, string b, Func<bool, bool, bool> operation)
        {
            int length = Math.Max(a.Length, b.Length);
            a = a.PadLeft(length, '0');
            b = b.PadLeft(length, '0');
            char[] result = new char[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = operation(a[i] == '1', b[i] == '1') ? '1' : '0';
            }
            return new string(result);
        }
    }
}
