using System.Text;

namespace Dorvevex.Security.Cryptography
{
    /// <summary>
    /// SHA-256 of the UTF-8 bytes of a text.
    /// </summary>
    public static class SHA256
    {
        public static byte[] ComputeHash(string text)
        {
            return System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(text));
        }
    }
}
