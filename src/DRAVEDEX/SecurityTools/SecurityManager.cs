using System;
using System.Security.Cryptography;
using System.Text;

namespace DRAVEDEX.SecurityTools
{
    /// <summary>
    /// Encryption helpers for saved data. Encrypt is AES with the game's own key and an IV made from
    /// the key text passed in, and the IV is stored in front of the cipher text, so the same input
    /// always gives the same output and Decrypt needs nothing but the cipher text.
    /// </summary>
    public static class SecurityManager
    {
        private static readonly byte[] AES_KEY = SHA256.HashData(Encoding.UTF8.GetBytes("DRAVEDEX.SecureData"));

        public static string GetDeviceID()
        {
            // Stable per machine and user; the same on every run.
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
            return Convert.ToHexString(hash, 0, 8);
        }

        public static string Encrypt(string text, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = AES_KEY;
                byte[] iv = MD5.HashData(Encoding.UTF8.GetBytes(key));
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv);
                byte[] result = new byte[iv.Length + cipher.Length];
                iv.CopyTo(result, 0);
                cipher.CopyTo(result, iv.Length);
                return Convert.ToBase64String(result);
            }
        }

        /// <summary>
        /// The key is not needed: the IV is read from the front of the cipher text.
        /// </summary>
        public static string Decrypt(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = Aes.Create())
            {
                aes.Key = AES_KEY;
                return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
            }
        }

        /// <summary>
        /// XORs each character with the key, repeated; running it twice with the same key gives
        /// the text back.
        /// </summary>
        public static string XOR_EncryptDecrypt(string text, string key)
        {
            StringBuilder sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                sb.Append((char)(text[i] ^ key[i % key.Length]));
            }
            return sb.ToString();
        }
    }
}
