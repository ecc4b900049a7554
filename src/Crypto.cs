using System.Security.Cryptography;

namespace TabbedMailer
{
    public class Crypto
    {
        /// <summary>
        /// This is static, so one key array is shared by every Crypto instance for the life of the
        /// process.
        /// </summary>
        private static byte[] keyBytes;
    }
}
