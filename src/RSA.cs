using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using System.Text;

namespace EvveNix
{
    /// <summary>
    /// RSA over hex keys: m is the modulus and p the private exponent; the public exponent is 65537.
    /// </summary>
    public class RSA
    {
        static readonly BigInteger PublicExponent = 65537;
        readonly BigInteger modulus;
        readonly BigInteger privateExponent;
        /// <summary>Width of one cipher block in hex digits.</summary>
        readonly int blockHexLength;

        public RSA(string m, string p)
        {
            modulus = ParseHex(m);
            privateExponent = ParseHex(p);
            int digits = ToHex(modulus, 0).Length;
            blockHexLength = digits + digits % 2;
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes of text in blocks two bytes shorter than the modulus; each block
        /// becomes a fixed-width run of hex digits.
        /// </summary>
        public string Encrypt(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            int blockSize = blockHexLength / 2 - 2;
            StringBuilder builder = new StringBuilder();
            for (int start = 0; start < bytes.Length; start += blockSize)
            {
                // A leading 01 byte keeps the block's own leading zero bytes through the round trip.
                string block = "01" + BitConverter.ToString(bytes, start, Math.Min(blockSize, bytes.Length - start)).Replace("-", "");
                builder.Append(ToHex(BigInteger.ModPow(ParseHex(block), PublicExponent, modulus), blockHexLength));
            }
            return builder.ToString();
        }

        public string Decrypt(string hex)
        {
            List<byte> bytes = new List<byte>();
            for (int start = 0; start + blockHexLength <= hex.Length; start += blockHexLength)
            {
                string block = ToHex(BigInteger.ModPow(ParseHex(hex.Substring(start, blockHexLength)), privateExponent, modulus), 0);
                // Index 0 holds the 1 that Encrypt put before the block.
                for (int i = 1; i + 1 < block.Length; i += 2)
                {
                    bytes.Add(byte.Parse(block.Substring(i, 2), NumberStyles.HexNumber));
                }
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        static BigInteger ParseHex(string hex)
        {
            // The leading 0 keeps the number positive.
            return BigInteger.Parse("0" + hex, NumberStyles.HexNumber);
        }

        static string ToHex(BigInteger value, int width)
        {
            return value.ToString("X").TrimStart('0').PadLeft(width, '0');
        }
    }
}
