/*
 * Encrypts and decrypts short text with AES, deriving the AES key from any string by SHA-256; the
 * output is Base64 of the IV followed by the ciphertext.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Sytazo.EasiSign.Utils
{
    /// <summary>
    /// 抽奖密码的加密与解密（AES，Base64 文本）。密钥与密文一同存入配置，解密时取出存下的密钥。
    /// </summary>
    public static class EncryptHelper
    {
        /// <summary>
        /// 本进程的加密密钥，随机生成
        /// </summary>
        public static string Key { get; } = Guid.NewGuid().ToString("N");

        /// <summary>
        /// 加密：随机 IV 置于密文之前，整体转为 Base64
        /// </summary>
        public static string EncryptString(string text, string key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = ToKeyBytes(key);
                var data = Encoding.UTF8.GetBytes(text);
                using (var encryptor = aes.CreateEncryptor())
                {
                    var cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
                    // Aes.Create picks a random 16-byte IV and uses CBC with PKCS7 padding by
                    // default. For example, 5 ASCII characters pad to 16 bytes, and adding the IV
                    // gives 32 bytes, or 44 Base64 characters.
                    return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
                }
            }
        }

        /// <summary>
        /// 解密 EncryptString 的结果
        /// </summary>
        public static string DecryptString(string text, string key)
        {
            var data = Convert.FromBase64String(text);
            using (var aes = Aes.Create())
            {
                aes.Key = ToKeyBytes(key);
                // The first 16 bytes are the IV; input shorter than that throws.
                aes.IV = data.Take(16).ToArray();
                using (var decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
                }
            }
        }

        private static byte[] ToKeyBytes(string key)
        {
            // The hash is always 32 bytes, so any key string yields an AES-256 key.
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
        }
    }
}
