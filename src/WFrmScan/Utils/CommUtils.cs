/*
 * Independent static helpers that shorten text, start background threads, build ID strings, locate
 * image paths, hash bytes to MD5 hex, re-encode images as JPEG, and convert text to and from
 * Base64. The methods share no state. ImageDatabytes is the only one that calls outside the class:
 * it reads through FileUtils.FileToStreamSynchronization, so its file reads take the same named
 * lock as every other caller of that method.
 */
using log4net;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Utils
{
    /// <summary>
    /// 公共的类库，能直接拿走使用。
    /// </summary>
    public sealed class CommUtils
    {
        /// <summary>
        /// A string whose length reaches num is cut to num-2 characters plus three dots, so
        /// "abcdefgh" with num 5 becomes "abc...". Null and shorter strings come back unchanged.
        /// </summary>
        public static string GetSubTxt(string txt, int num)
        {
            if (txt != null && txt.Length >= num)
            {
                txt = string.Format("{0}...", txt.Substring(0, num - 2));
            }
            return txt;
        }

        /// <summary>
        /// 线程类
        /// </summary>
        /// <param name="method"></param>
        public static Thread ThreadStart(Action method)
        {
            Thread t = new Thread(() => method());
            // Background threads do not keep the process alive, so this work is abandoned when the
            // last foreground thread ends.
            t.IsBackground = true;
            t.Start();
            return t;
        }

        public static string GenerateGuid16String(Guid guid)
        {
            // Multiplies each GUID byte plus one into a long, so a zero byte cannot zero the
            // product. It then subtracts the current tick count and prints the difference as
            // lowercase hex, so the same GUID gives a different string on each call.
            long i = 1;
            foreach (byte b in guid.ToByteArray())
                i *= b + 1;

            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// 获取哈希文件的硬件文件路径
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string GetHashRealFile(string filename,string examid, string batchid){

            string filepath = filename;
            // An existing file directly under ScanImages is returned first. Otherwise the path
            // goes under ScanImages/examid/batchid; that folder is created, but the file itself is
            // not checked. If any argument is null or empty, filename comes back unchanged.
            if (!string.IsNullOrEmpty(filename)&&!string.IsNullOrEmpty(examid) && !string.IsNullOrEmpty(batchid))
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScanImages", filename);
                if (File.Exists(path))
                {
                    return path;
                }

                filepath = Path.GetFileNameWithoutExtension(filename);
                string batchPath = Path.Combine(examid, batchid);
                string imagePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScanImages", batchPath);
                if (!Directory.Exists(imagePath))
                {
                    Directory.CreateDirectory(imagePath);
                }
                filepath = Path.Combine(imagePath, filename);
            }

            return filepath;
        }

        private static string GetMD5HashFromFile(string fileName)
        {
            FileStream file = new FileStream(fileName, FileMode.Open);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(file);
            file.Close();

            // BitConverter gives dash-separated pairs, and removing the dashes leaves 32 uppercase
            // hex digits.
            string hex = BitConverter.ToString(retVal);
            hex = hex.Replace("-", "");
            return hex;
        }

        /// <summary>
        /// 获取Md5码
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string GetMD5HashFromByteArray(byte[] ImageDatabytes)
        {
            string str = "";
            // Null input yields an empty string; otherwise each of the 16 hash bytes becomes two
            // uppercase hex digits.
            if (ImageDatabytes != null)
            {
                var md5 = new MD5CryptoServiceProvider();
                var hash = md5.ComputeHash(ImageDatabytes);
                str = string.Join("", hash.Select(t => string.Format("{0:X2}", t)).ToArray());
            }
            
            return str;
        }
       
        /// <summary>
        /// 得到图片的返回字节数组
        /// </summary>
        public static Byte[] ImageDatabytes(string FilePath)
        {
            if (!File.Exists(FilePath))
                return null;
            else
            {
                try
                {
                    // The bytes are read under the shared lock, decoded, cloned and saved again as
                    // JPEG, so the result is JPEG even when the file is in another format. A
                    // missing file, or any failure to decode or save, returns null.
                    using (Bitmap source = new Bitmap(new MemoryStream(FileUtils.FileToStreamSynchronization(FilePath))))
                    using (Bitmap image = (Bitmap)source.Clone())
                    {
                        source.Dispose();
                   
                        using (MemoryStream ms = new MemoryStream())
                        {
                            image.Save(ms, ImageFormat.Jpeg);

                            ms.Flush();
                            return ms.ToArray();
                        }
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 解密base64编码的文本
        /// </summary>
        /// <param name="code_type">编码类型</param>
        /// <param name="code">已编码的文本</param>
        /// <returns></returns>
        public static string DecodeBase64(string code_type, string code)
        {
            if (code_type == "")
            {
                code_type = "us-ascii";
            }
            // Invalid Base64 throws here, outside the try; only a failure to get or apply the
            // encoding falls back to returning the input text.
            byte[] bytes = Convert.FromBase64String(code);
            try
            {
                return Encoding.GetEncoding(code_type).GetString(bytes);
            }
            catch
            {
                return code;
            }
        }

        /// <summary>
        /// 编码Base64值
        /// </summary>
        /// <returns></returns>
        public static string EncodeBase64(string code_type, string code)
        {
            if (code_type == "")
            {
                code_type = "us-ascii";
            }
            // An unknown encoding name throws here, before the try is entered.
            byte[] bytes = Encoding.GetEncoding(code_type).GetBytes(code);
            try
            {
                return Convert.ToBase64String(bytes);
            }
            catch
            {
                return code;
            }
        }
    }
}
