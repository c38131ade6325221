using System;
using System.Security.Cryptography;
using System.Text;

namespace Dorvevex.Security
{
    /// <summary>
    /// AES (CBC, PKCS7) with the key and IV that this machine shares with the server: the
    /// environment variables LOGITERM_AES_KEY and LOGITERM_AES_IV, both Base64.
    /// </summary>
    public static class Encryption
    {
        internal const string KeySetting = "LOGITERM_AES_KEY";
        internal const string IVSetting = "LOGITERM_AES_IV";

        /// <summary>
        /// Encrypts the UTF-8 bytes of the text and returns them as Base64.
        /// </summary>
        public static string EncryptAesFips(string text)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = ReadSetting(KeySetting);
                aes.IV = ReadSetting(IVSetting);
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(aes.EncryptCbc(data, aes.IV, PaddingMode.PKCS7));
            }
        }

        private static byte[] ReadSetting(string name)
        {
            string value = Environment.GetEnvironmentVariable(name);
            if (string.IsNullOrEmpty(value))
                throw new InvalidOperationException("The environment variable " + name + " (Base64) must hold the AES key or IV shared with the server.");
            return Convert.FromBase64String(value);
        }
    }
}
