/*
 * Hashing and AES string encryption. SecureStorageServiceImplementation encrypts stored values
 * with EncryptStringAes and reads them back with DecryptStringAes.
 */
namespace Pelrevik.Xam.Library.Services
{
    public interface ICryptoService
    {
        string ComputeHmacShaHash(string salt, string data);
        byte[] ComputeHmacShaHash(byte[] salt, byte[] data);
        string EncryptStringAes(string plainSourceStringToEncrypt, string passPhrase);
        string DecryptStringAes(string base64StringToDecrypt, string passPhrase);
    }
}
