using System;
using System.Security.Cryptography;
using System.Text;

namespace Shared.Helpers
{
    /// <summary>
    /// Keeps secrets such as the access token encrypted at rest with the data protection API of
    /// the current user, so another user or machine cannot read them from the settings file.
    /// </summary>
    public static class CryptographyHelper
    {
        private static readonly byte[] _entropy = Encoding.UTF8.GetBytes(Constants.ProductInfo.AppName);

        /// <summary>
        /// A null or empty text is returned as it is.
        /// </summary>
        public static string Encrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            var data = ProtectedData.Protect(Encoding.UTF8.GetBytes(text), _entropy, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// A null or empty text is returned as it is; a text that cannot be decrypted gives null.
        /// </summary>
        public static string Decrypt(string encryptedText)
        {
            if (string.IsNullOrEmpty(encryptedText))
                return encryptedText;

            try
            {
                var data = ProtectedData.Unprotect(Convert.FromBase64String(encryptedText), _entropy, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
            catch (Exception ex) when (ex is CryptographicException || ex is FormatException)
            {
                return null;
            }
        }
    }
}
