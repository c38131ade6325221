using System;
using System.Text;

namespace Dorvevex.Security.Cryptography
{
    /// <summary>
    /// Base64 of the UTF-8 bytes of a text, used to carry free text inside the server requests.
    /// </summary>
    public static class Base64
    {
        public static string EncodeBase64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }
    }
}
