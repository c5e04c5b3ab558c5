// Stand-in for the key store behind eroStandComm.pub_rsaKey. For a key id it has not seen it makes
// a new RSA key pair and keeps it for the life of the process; it hands back the modulus (m) and
// the private exponent (p) as hex. The public exponent is 65537.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace eroStandComm
{
    public class pub_rsaKey
    {
        static readonly Dictionary<string, RSAParameters> keys = new Dictionary<string, RSAParameters>();

        public static bool getRsaKey(string Key, ref string p, ref string m)
        {
            if (string.IsNullOrEmpty(Key))
            {
                return false;
            }
            RSAParameters key;
            lock (keys)
            {
                if (!keys.TryGetValue(Key, out key))
                {
                    using (RSACryptoServiceProvider provider = new RSACryptoServiceProvider(1024))
                    {
                        key = provider.ExportParameters(true);
                    }
                    keys[Key] = key;
                }
            }
            p = BitConverter.ToString(key.D).Replace("-", "");
            m = BitConverter.ToString(key.Modulus).Replace("-", "");
            return true;
        }

        /// <summary>The same key as the id's decimal text.</summary>
        public static bool getRsaKey(int Key, ref string p, ref string m)
        {
            return getRsaKey(Key.ToString(), ref p, ref m);
        }
    }
}
