/*
 * Encrypts the whole array in one TransformFinalBlock call, so PKCS7 always adds 1 to 16 bytes: 20
 * bytes of data give 32 cipher bytes, which become 44 Base64 characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

// Race-result cipher: AES-128-CBC, PKCS7, key/IV = UTF-8 bytes of the 16-char ENCRYPT_INFO strings, Base64 out.
public static class Encryption
{
    public static string Encrypt(byte[] data, string key, string iv)
    {
        using (Aes aes = Aes.Create())
        {
            aes.KeySize = 128;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // Assigning Key resets KeySize to the key's own length, so the key's UTF-8 byte count
            // decides the AES size.
            aes.Key = Encoding.UTF8.GetBytes(key);
            aes.IV = Encoding.UTF8.GetBytes(iv);
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
                return Convert.ToBase64String(cipher);
            }
        }
    }
}
