/*
 * Encrypts UTF-8 text with Triple DES into Base64 and decrypts it back, both directions using the
 * same static Key and IV and the provider's default CBC mode with PKCS7 padding, so ciphertext
 * decrypts only under these same settings.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Brarano.Common.Encry
{
    /// <summary>
    /// 3DES加密解密，密钥和向量保存在类中
    /// </summary>
    public static class Encryption32
    {
        /// <summary>
        /// 24 ASCII bytes, a three-key 3DES key; changing it leaves all earlier ciphertext
        /// unreadable.
        /// </summary>
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("Brarano.Common.Encry.032");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("WFrmScan");

        /// <summary>
        /// 3DES加密，返回Base64文本
        /// </summary>
        /// <param name="value">明文</param>
        /// <returns></returns>
        public static string EncryptDes(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            using (TripleDES des = TripleDES.Create())
            {
                return Convert.ToBase64String(des.CreateEncryptor(Key, IV).TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        /// <summary>
        /// 3DES解密Base64文本
        /// </summary>
        /// <param name="value">密文</param>
        /// <returns></returns>
        public static string DecryptDes(string value)
        {
            // Throws FormatException when value is not valid Base64.
            byte[] bytes = Convert.FromBase64String(value);
            using (TripleDES des = TripleDES.Create())
            {
                return Encoding.UTF8.GetString(des.CreateDecryptor(Key, IV).TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
    }
}
