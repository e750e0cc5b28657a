/*
 * Hashes a string with MD5 after appending the key held in _key, and returns the 16-byte digest as
 * 32 lowercase hex characters.
 */
using Microsoft.Extensions.Configuration;
using System.Security.Cryptography;


namespace OBS_ACTION.Hepler
{
    public class MD5HashService
    {
        private readonly string _key;

        public MD5HashService(IConfiguration configuration)
        {
            _key = "<hash-key>";
        }

        public string ComputeHash(string input)
        {
            // The key goes after the input, so the same input with the same key gives the same
            // digest on every call.
            string combinedInput = input + _key;
            using (MD5 md5 = MD5.Create())
            {
                byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(combinedInput);
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                // Chuyển mảng byte thành chuỗi hex
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (var b in hashBytes)
                {
                    sb.Append(b.ToString("x2")); // Định dạng hex 2 chữ số
                }
                return sb.ToString();
            }
        }
    }
}
