using System.Security.Cryptography;
using System.Text;

namespace Profile.Core.Encryption;

public static class AesExtensions
{
    /// <summary>
    /// The ciphertext is Base64 of a 16-byte IV followed by the AES-CBC (PKCS7) ciphertext of the
    /// UTF-8 text; the key is Base64 of a 16, 24 or 32-byte key in the PROFILE_AES_KEY variable.
    /// </summary>
    public static string AesDecipher(this string cipherText)
    {
        var key = Environment.GetEnvironmentVariable("PROFILE_AES_KEY")
                  ?? throw new InvalidOperationException("PROFILE_AES_KEY is not set");
        var data = Convert.FromBase64String(cipherText);
        using var aes = Aes.Create();
        aes.Key = Convert.FromBase64String(key);
        return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
    }
}
