/*
 * Encrypts text with AES into Base64 and back; Form1 and AddEditAccount use it for the stored
 * account passwords.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace TabbedMailer
{
    public class Crypto
    {
        /// <summary>
        /// The key is the SHA-256 hash of this class's full name, 32 bytes, so AES runs with a
        /// 256-bit key; renaming the class or moving it to another namespace changes the key, and
        /// stored passwords then no longer decrypt.
        /// </summary>
        private static byte[] keyBytes = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(typeof(Crypto).FullName));

        public string Encrypt(string text)
        {
            return Convert.ToBase64String(Transform(true, Encoding.UTF8.GetBytes(text)));
        }

        public string Decrypt(string text)
        {
            return Encoding.UTF8.GetString(Transform(false, Convert.FromBase64String(text)));
        }

        private static byte[] Transform(bool encrypt, byte[] data)
        {
            using (Aes aes = Aes.Create())
            {
                // Both directions use the same key and the same 16-byte IV, which lets Decrypt
                // undo Encrypt.
                return (encrypt ? aes.CreateEncryptor(keyBytes, new byte[16]) : aes.CreateDecryptor(keyBytes, new byte[16])).TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
