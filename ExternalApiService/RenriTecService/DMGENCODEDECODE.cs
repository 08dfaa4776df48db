using System.Security.Cryptography;
using System.Text;

namespace ExternalApiService.RenriTecService;

/// <summary>
/// The DMG payload scheme: AES-256-CBC under the SHA-256 of encKey. The IV is the MD5 of devKey
/// and travels in front of the cipher text, so decoding needs encKey alone. Text is Base64.
/// </summary>
public static class DMGENCODEDECODE
{
    public static string DMGNewEncode(string payload, string encKey, string devKey)
    {
        using var aes = Aes.Create();
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(encKey));
        var iv = MD5.HashData(Encoding.UTF8.GetBytes(devKey));
        return Convert.ToBase64String([.. iv, .. aes.EncryptCbc(Encoding.UTF8.GetBytes(payload), iv)]);
    }

    /// <summary>
    /// Throws when the text is not Base64 or was not encoded under encKey.
    /// </summary>
    public static string DMGNewDecode(string text, string encKey)
    {
        var data = Convert.FromBase64String(text.Trim());
        using var aes = Aes.Create();
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(encKey));
        return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(MD5.HashSizeInBytes), data.AsSpan(0, MD5.HashSizeInBytes)));
    }
}
