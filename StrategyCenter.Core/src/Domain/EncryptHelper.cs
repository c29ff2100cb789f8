/*
 * Decrypts Base64 AES ciphertext into text using a key and IV fixed in the class. On any failure
 * it returns an empty string instead of throwing.
 */
using System.Security.Cryptography;
using System.Text;

namespace StrategyCenter.Core.Domain;

public static class EncryptHelper
{
    /// <summary>
    ///     先聲明 AES 解密使用的 key 與 IV
    /// </summary>
    private static readonly string AesKey = "AES_KEY_16_CHARS";

    private static readonly string AesIv = "AES_IV_16_CHARS_";

    /// <summary>
    /// AES解密
    /// </summary>
    /// <param name="cipherText"></param>
    /// <returns></returns>
    public static string AesDecrypt(string cipherText)
    {
        try
        {
            // Aes.Create uses the platform defaults of CBC mode with PKCS7 padding, and the
            // ciphertext must match them. The key size is the UTF-8 byte count of the key string
            // and must be 16, 24 or 32 bytes.
            using (Aes aes = Aes.Create())
            {
                //先設定Key與IV的值
                aes.Key = Encoding.UTF8.GetBytes(AesKey);
                aes.IV = Encoding.UTF8.GetBytes(AesIv);

                //使用Key與IV後，才呼叫CreateDecryptor方法來產生解密器
                //當任何人有同樣的Key與IV時，就可以透過CreateDecryptor來還原同一個解密器
                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                using (MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            return srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
        }
        catch
        {
            // Bad Base64, a wrong key or broken padding all end up here, so callers cannot tell a
            // failure from an empty plaintext.
            return string.Empty;
        }
    }
}
