/*
 * Reads and writes INI-format settings through the Windows kernel32 profile functions, defaulting
 * to Config.bin beside the running executable. ReadString and WriteIniKeys can pass values through
 * Encryption32, decrypting on read and encrypting on write, so a value stored with the flag set
 * must be read with it set. ReadIniAllKeys returns a whole section at once and needs an explicit
 * path.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using Brarano.Common.Encry;

namespace Utils
{
    /// <summary>
    /// 操作INI文件
    /// 硬件开放4个接口: ReadString(),GetPrivateProfileSection(),WriteIniKeys(SectionName,KeyName,KeyValue)
    /// 提供加密功能:EncryptDes()/DecryPass()
    /// </summary>
    public class OperateINI
    {
        // 默认的配置文件
        static string defaultConfigPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\Config.bin";

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);//允许将新数据添加到Win.ini文件中的指定节。

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);//检索指定的Win.ini文件部分中的套索定义。 

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern uint GetPrivateProfileSection(string lpAppName, IntPtr lpReturnedString, uint nSize, string lpFileName);//检索指定的Win.ini文件部分中的套索定义。 

        /// <summary>
        /// 读取文件的Key值
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        public static string ReadString(string section, string key, string def, bool isDecry, string filePath = "")
        {
            if (filePath == "") { filePath = defaultConfigPath; }
            // The buffer starts out holding def and has room for 1024 characters. A missing file
            // therefore still returns def, and longer values are cut off by the API. With isDecry
            // set, a non-empty def is also decrypted.
            StringBuilder temp = new StringBuilder(def, 1024);
            try
            {
                // Any exception from the call is ignored, and whatever the buffer holds is
                // returned.
                if (ExistINIFile(filePath))
                {
                    GetPrivateProfileString(section, key, def, temp, 1024, filePath);
                }
            }
            catch { }
            //解密
            return ((isDecry) && (temp.ToString() != "")) ? DecryPass(temp.ToString()) : temp.ToString();
        }

        /// <summary>
        /// 读取这个section下面所有的key
        /// </summary>
        /// <param name="section"></param>
        /// <param name="filePath"></param>
        /// <returns>返回 key 集合</returns>
        public static string[] ReadIniAllKeys(string section, string filePath)
        {
            uint MAX_BUFFER = 32767; //默认为32767
            string[] ListKey = new string[] { };

            // The buffer holds 32767 two-byte characters, and the value returned by the call
            // counts characters, not bytes.
            IntPtr pReturnedString = Marshal.AllocCoTaskMem((int)MAX_BUFFER * sizeof(char)); //分配fpReturn缓冲区
            uint bytesReturned = GetPrivateProfileSection(section, pReturnedString, MAX_BUFFER, filePath); //读取指定小节的信息
            // A return of MAX_BUFFER-2 means the section did not fit, and then an empty array is
            // returned. Each element is a whole key=value line, split at the null separators.
            if (bytesReturned != (MAX_BUFFER - 2) || bytesReturned == 0)
            {
                string returnValue = Marshal.PtrToStringAuto(pReturnedString, (int)bytesReturned);
                ListKey = returnValue.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            }
            Marshal.FreeCoTaskMem(pReturnedString);
            return ListKey;
        }

        /// <summary>
        /// 读取这个section下面的所有keys
        /// </summary>
        /// <param name="section"></param>
        /// <param name="keys"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public string ReadIniKeys(string section, string keys, string filePath)
        {
            // Plain read of one value, with an empty default and no decryption.
            return ReadString(section, keys, "", false, filePath);
        }

        /// <summary>
        /// 写入值config文件里面
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="def"></param>
        public static void WriteIniKeys(string section, string key, string value, bool isDecry, string filePath = "")
        {
            if (filePath == "") { filePath = defaultConfigPath; }
            // Empty values are written without encryption; the profile write creates the file if
            // it does not exist.
            if ((isDecry) && (value != "")) value = EncryptDes(value); //加密

            WritePrivateProfileString(section, key, value, filePath);
        }

        /// <summary>
        /// 判断文件是否存在
        /// </summary>
        /// <param name="iniFilePath"></param>
        /// <returns></returns>
        public static bool ExistINIFile(String strIniFilePath)
        {         
            return File.Exists(strIniFilePath);
        }

        #region 开放3DES加密算法
        /// <summary>
        /// 3Des解密解密
        /// </summary>
        /// <param name="v_value"></param>
        /// <returns></returns>
        public static string DecryPass(string v_value)
        {
            // Used by ReadString when isDecry is true.
            return Encryption32.DecryptDes(v_value);
        }

        /// <summary>
        /// 3Des加密
        /// </summary>
        /// <param name="v_value"></param>
        /// <returns></returns>
        public static string EncryptDes(string v_value)
        {
            // Used by WriteIniKeys when isDecry is true.
            return Encryption32.EncryptDes(v_value);
        }
        #endregion
    }
}
