using System.Security.Cryptography;
using System.Text;

namespace evvaFen.Utility.Helperr
{
    /// <summary>
    /// Reads settings secrets stored in encrypted form: a fixed prefix, then Base64 of the AES IV
    /// followed by the cipher text, under the helper's own key. A value without the prefix is plain.
    /// </summary>
    public static class CryptoHelper
    {
        private const string Prefix = "ENC:";
        private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("evvaFen.Utility.Helperr.CryptoHelper"));

        public static bool IsEncrypted(string value)
        {
            return !string.IsNullOrEmpty(value) && value.StartsWith(Prefix, StringComparison.Ordinal);
        }

        /// <summary>
        /// Throws when the value is not valid Base64 or was not made with this key.
        /// </summary>
        public static string Decrypt(string value)
        {
            var data = Convert.FromBase64String(value.Substring(Prefix.Length));
            using var aes = Aes.Create();
            aes.Key = Key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
        }
    }
}
