using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace WeldeVio.General
{
    /// <summary>
    /// Encrypts the settings that must not stand in the config file as typed (API token, connection
    /// string, password): AES with a fresh IV each time, stored as base64 of the IV and cipher text.
    /// </summary>
    public static class BCEngine
    {
        static readonly byte[] _key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("WeldeVio.General.BCEngine settings key"));

        /// <summary>
        /// Returns the base64 cipher text of plainText; null or empty text stays as it is.
        /// </summary>
        public static string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return plainText;
            }
            using (Aes aes = Aes.Create())
            using (MemoryStream output = new MemoryStream())
            {
                aes.Key = _key;
                output.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
                    crypto.Write(plainBytes, 0, plainBytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>
        /// Returns the text that Encrypt turned into cipherText; null or empty text stays as it is.
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return cipherText;
            }
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            using (Aes aes = Aes.Create())
            {
                aes.Key = _key;
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(cipherBytes, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plainBytes = decryptor.TransformFinalBlock(cipherBytes, iv.Length, cipherBytes.Length - iv.Length);
                    return Encoding.UTF8.GetString(plainBytes);
                }
            }
        }
    }
}
