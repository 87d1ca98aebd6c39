/*
 * Round-trips a string through DPAPI for the current user: UTF-8 bytes are protected with the
 * entropy string as extra key material and returned as base64, and decryption reverses each step.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace MesaSecurity
{
    /// <summary>
    /// Protects the passwords kept in the client's settings with DPAPI for the current user.
    /// </summary>
    public static class EncryptionHelper
    {
        public static string GetEncryptedDPAPIString(string plainText, string entropy)
        {
            byte[] cipher = ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), Encoding.UTF8.GetBytes(entropy), DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(cipher);
        }

        public static string GetDecryptedDPAPIString(string entropy, string cipherText)
        {
            // Entropy comes first here but second when encrypting; it must match the encrypting
            // call's entropy, and the same user must run this, or Unprotect throws.
            byte[] plain = ProtectedData.Unprotect(Convert.FromBase64String(cipherText), Encoding.UTF8.GetBytes(entropy), DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(plain);
        }
    }
}
