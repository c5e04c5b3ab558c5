/*
 * Converts strings to and from encrypted text in two ways, and both ways share one hex codec. The
 * RSA methods look up a key pair with eroStandComm.pub_rsaKey.getRsaKey and build the RSA helper
 * from the two strings it returns. If the lookup reports false, they return an empty string. The
 * DES methods take the key from the caller's text and use the class-level Keys array as the IV,
 * then wrap the cipher bytes in Base64 and the hex codec. StrToHex and HexToStr are inverses: each
 * character maps to exactly four hex digits.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using System.Security.Cryptography;

namespace EvveNix
{
    /// <summary>
    /// 加密解密
    /// </summary>
    public class EncryDec
    {
        /// <summary>
        /// 标准密钥加密
        /// </summary>
        static byte[] Keys = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };

        #region - 非对称加密 公钥1

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="StrHex"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public static string Encrypt(string StrHex, string Key)
        {
            // Stays empty when getRsaKey reports no key for Key, so an unknown key gives an empty
            // result rather than an exception.
            string RetStr = string.Empty;
            try
            {
                string p = string.Empty;
                string m = string.Empty;

                // getRsaKey fills p and m through ref; note that the RSA helper receives them in
                // the order m, then p.
                if (eroStandComm.pub_rsaKey.getRsaKey(Key, ref p, ref m))
                {
                    RSA rrs = new RSA(m, p);
                    // The cipher text goes through StrToHex, so the result holds only hex digits,
                    // four per character; Decrypt undoes this with HexToStr before decrypting.
                    RetStr = EncryDec.StrToHex(rrs.Encrypt(StrHex));
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return RetStr;
        }
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="StrHex"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public static string Encrypt(string StrHex, int Key)
        {
            string RetStr = string.Empty;
            try
            {
                string p = string.Empty;
                string m = string.Empty;

                // Same flow as the string-keyed overload; only the type of the lookup key differs.
                if (eroStandComm.pub_rsaKey.getRsaKey(Key, ref p, ref m))
                {
                    RSA rrs = new RSA(m, p);
                    RetStr = EncryDec.StrToHex(rrs.Encrypt(StrHex));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return RetStr;
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="StrHex"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public static string Decrypt(string StrHex, string Key)
        {
            string RetStr = string.Empty;
            try
            {
                string p = string.Empty;
                string m = string.Empty;

                if (eroStandComm.pub_rsaKey.getRsaKey(Key, ref p, ref m))
                {
                    RSA rrs = new RSA(m, p);
                    // Input must be hex in the four-digits-per-character form that Encrypt
                    // produces; HexToStr restores the cipher text before RSA decryption.
                    RetStr = rrs.Decrypt(EncryDec.HexToStr(StrHex));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return RetStr;
        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="StrHex"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public static string Decrypt(string StrHex, int Key)
        {
            string RetStr = string.Empty;
            try
            {
                string p = string.Empty;
                string m = string.Empty;

                // Same as the string-keyed Decrypt, with a numeric key lookup.
                if (eroStandComm.pub_rsaKey.getRsaKey(Key, ref p, ref m))
                {
                    RSA rrs = new RSA(m, p);
                    RetStr = rrs.Decrypt(EncryDec.HexToStr(StrHex));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return RetStr;
        }

        /// <summary>
        /// 加密码
        /// </summary>
        /// <param name="StrHex">Hex字符串</param>
        /// <returns></returns>
        public static string pubEncrypt(string StrHex)
        {
            string RetStr = string.Empty;
            try
            {
                string p = string.Empty;
                string m = string.Empty;

                // Key 1 is used every time. Unlike Encrypt, the hex is decoded on the way in and
                // the RSA output is returned as is, without StrToHex.
                if (eroStandComm.pub_rsaKey.getRsaKey(1, ref p, ref m))
                {
                    RSA rrs = new RSA(m, p);
                    RetStr = rrs.Encrypt(EncryDec.HexToStr(StrHex));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return RetStr;
        }
        /// <summary>
        /// 解密码
        /// </summary>
        /// <param name="StrHex">Hex字符串</param>
        /// <returns></returns>
        public static string pubDecrypt(string StrHex)
        {
            string RetStr = string.Empty;
            try
            {
                string p = string.Empty;
                string m = string.Empty;

                if (eroStandComm.pub_rsaKey.getRsaKey(1, ref p, ref m))
                {
                    RSA rrs = new RSA(m, p);
                    // Decrypts the input directly with key 1 and has no hex step. Given
                    // pubEncrypt's output, it therefore yields the HexToStr-decoded text rather
                    // than the hex string that was passed in.
                    RetStr = rrs.Decrypt(StrHex);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return RetStr;
        }

        #endregion

        #region - 对称加密 公钥2

        /// <summary>
        /// DES加密
        /// </summary>
        /// <param name="encryptString">加密字符串</param>
        /// <param name="encryptKey">密钥</param>
        /// <returns></returns>
        public static string EncryptMD5(string encryptString, string encryptKey)
        {
            try
            {
                // The key is the UTF-8 bytes of the first eight characters. A key shorter than
                // eight characters throws here, and DES needs those characters to encode to
                // exactly 8 bytes, as plain ASCII does.
                byte[] rgbKey = System.Text.Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
                // The same class-level Keys array is the IV in both EncryptMD5 and DecryptMD5, so
                // the two only interoperate while it stays unchanged.
                byte[] rgbIV = Keys;
                byte[] inputByteArray = System.Text.Encoding.UTF8.GetBytes(encryptString);
                // The provider's defaults apply: CBC mode with PKCS7 padding, so the output is
                // always a whole number of 8-byte blocks.
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock writes the padded last block. Example: 5 input bytes become one
                // 8-byte block, then 12 Base64 characters, then 48 hex digits.
                cStream.FlushFinalBlock();

                return EncryDec.StrToHex(Convert.ToBase64String(mStream.ToArray()));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="decryptString">解密字符串</param>
        /// <param name="decryptKey">密钥</param>
        /// <returns></returns>
        public static string DecryptMD5(string decryptString, string decryptKey)
        {
            try
            {
                byte[] rgbKey = System.Text.Encoding.UTF8.GetBytes(decryptKey.Substring(0, 8));
                byte[] rgbIV = Keys;
                // Reverses EncryptMD5's encoding in the opposite order: hex to Base64 text, then
                // Base64 to cipher bytes.
                byte[] inputByteArray = Convert.FromBase64String(EncryDec.HexToStr(decryptString));
                DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();

                return System.Text.Encoding.UTF8.GetString(mStream.ToArray());
            }
            catch
            {
                // Any failure (a short key, bad hex or Base64, a padding error) returns the input
                // unchanged, so the caller gets the original string back with no way to tell it
                // from a decrypted one.
                return decryptString;
            }
        }
        #endregion


        /// <summary>
        /// 将字符串转成16进制
        /// </summary>
        /// <param name="strEncode"></param>
        /// <returns></returns>
        private static string StrToHex(string strEncode)
        {
            string RetStr = "";
            foreach (char c in strEncode.ToCharArray())
            {
                // The cast to short keeps the 16-bit code unit, and X4 pads it to four digits: 'A'
                // (0x41) becomes "0041". Code units above 0x7FFF are negative shorts, which X4
                // still prints as their 16-bit pattern, such as "FFFF".
                short sc = (short)c;
                RetStr += sc.ToString("X4");
            }
            return RetStr;
        }

        /// <summary>
        /// 将16进制转成字符串
        /// </summary>
        /// <param name="strDecode"></param>
        /// <returns></returns>
        private static string HexToStr(string strDecode)
        {
            string RetStr = "";
            if (strDecode != null)
            {
                // Length / 4 rounds down, so leftover digits are ignored: "00410" gives "A". A
                // null input gives an empty string, and a group that is not hex throws
                // FormatException.
                for (int i = 0; i < strDecode.Length / 4; i++)
                {
                    // HexNumber parsing maps groups above 7FFF to negative shorts, and the char
                    // cast turns them back into the original code unit, so StrToHex output always
                    // round-trips.
                    RetStr += ((char)short.Parse(strDecode.Substring(i * 4, 4), System.Globalization.NumberStyles.HexNumber)).ToString();
                }
            }

            return RetStr;
        }
    }
}
