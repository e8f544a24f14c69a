using System.Security.Cryptography;
using System.Text;

namespace PrinterDriverFDM.LogSanitizer
{
    public static class Sha1Util
    {
        /// <summary>
        /// Base64 of the SHA-1 of the UTF-8 text; null hashes as the empty string.
        /// </summary>
        public static string Hash(string value)
        {
            using (var sha1 = SHA1.Create())
            {
                return System.Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty)));
            }
        }
    }
}
