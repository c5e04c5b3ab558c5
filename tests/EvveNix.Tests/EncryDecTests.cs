/*
 * These tests check EncryDec from outside. The key-id RSA pair must round-trip text under a string
 * id and under an int id. The public-key pair must turn hex text back into characters. An empty
 * key id must give empty output. The MD5-named pair must round-trip under an eight-character key
 * and reject a four-character one.
 */
using System;
using System.Linq;
using Xunit;

namespace EvveNix.Tests
{
    public class EncryDecTests
    {
        [Fact]
        public void RsaRoundTripsWithStringAndIntKeys()
        {
            // The second text starts with a zero byte and spans several blocks.
            foreach (string text in new[] { "张三 abc", "\0" + new string('长', 100) })
            {
                string cipher = EncryDec.Encrypt(text, "k7");
                Assert.NotEqual(text, cipher);
                Assert.Equal(text, EncryDec.Decrypt(cipher, "k7"));
                Assert.Equal(text, EncryDec.Decrypt(EncryDec.Encrypt(text, 7), 7));
            }
        }

        [Fact]
        public void PublicKeyEncryptsHexText()
        {
            // Each UTF-16 character becomes four hex digits, so 张 gives 5F20, 三 gives 4E09 and the
            // space gives 0020: 24 digits for the six characters.
            string hex = string.Concat("张三 abc".Select(c => ((short)c).ToString("X4")));

            Assert.Equal("张三 abc", EncryDec.pubDecrypt(EncryDec.pubEncrypt(hex)));
        }

        [Fact]
        public void EmptyKeyIdGivesEmptyText()
        {
            Assert.Equal("", EncryDec.Encrypt("abc", ""));
            Assert.Equal("", EncryDec.Decrypt("0041", ""));
        }

        [Fact]
        public void DesRoundTripsAndShortKeyThrows()
        {
            string cipher = EncryDec.EncryptMD5("张三 abc", "12345678");

            Assert.NotEqual("张三 abc", cipher);
            Assert.Equal("张三 abc", EncryDec.DecryptMD5(cipher, "12345678"));
            Assert.Throws<ArgumentOutOfRangeException>(() => EncryDec.EncryptMD5("张三 abc", "1234"));
        }
    }
}
