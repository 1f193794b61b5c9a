/*
 * File-system helpers for text files, recursive folder copy and delete, lock-guarded reads, and a
 * check for whether a file is open elsewhere. FileToStreamSynchronization and
 * FileToBitmapSynchronization each hold a system-wide named mutex while reading, so callers in any
 * process that use the same name take turns. The two names differ, so a byte read and a bitmap
 * load do not block each other. The other methods take no lock.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Drawing;
using System.Collections.Generic;

namespace Utils
{
    /// <summary>
    /// 文件工具类
    /// 添加写文件的方法
    /// </summary>
    public sealed class FileUtils
    {
        /// <summary>
        /// 将文本写到文件
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="file">文件名</param>
        public static void Write(string text, string filePath)
        {
            using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate))
            {
                // OpenOrCreate keeps the old content, so truncating first stops a shorter text
                // from leaving the tail of the previous file behind.
                fs.SetLength(0);
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.Write(text);
                }
            }
        }

        /// <summary>
        /// 读取文件内容
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>文本</returns>
        public static string Read(string filePath)
        {
            using (FileStream fs = new FileStream(filePath, FileMode.Open))
            {
                using (StreamReader sr = new StreamReader(fs))
                {
                    // StreamReader detects a byte-order mark and otherwise assumes UTF-8, which
                    // matches the default encoding of the StreamWriter in Write.
                    return sr.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// 拷贝文件夹
        /// </summary>
        /// <param name="startpath"></param>
        /// <param name="endPath"></param>
        public static string CopyFolder(string sPath, string dPath)
        {
            // Returns "success" or the message of the exception caught at this level; files that
            // already exist in dPath are overwritten.
            string returnstr = "success";
            try
            {
                if (!Directory.Exists(dPath))
                {
                    Directory.CreateDirectory(dPath);
                }
                //要复制的文件夹及文件名
                DirectoryInfo fdir = new DirectoryInfo(sPath);
                //获取要复制文件夹下的文件名
                FileInfo[] file = fdir.GetFiles();
                //复制文件夹下文件
                foreach (FileInfo f in file)
                {
                    //复制文件夹下所有文件到某文件夹下的某文件
                    f.CopyTo(dPath + "//" + f.Name, true);   //dPath=要复制到的文件夹位置,+"//"+f.Name,代表在该文件夹下建一个文件名就是要复制的文件名的文件
                }
                //复制完成文件夹下的所有文件后，复制该文件夹下的文件夹
                DirectoryInfo[] dfile = fdir.GetDirectories();
                foreach (DirectoryInfo df in dfile)
                {
                    // Each subfolder is copied by a recursive call into a folder of the same name
                    // under dPath.
                    CopyFolder(df.FullName, dPath + "//" + df.Name); //"//"+df.Name代表在路径D:\\D\\下建立一个与原文件夹一样名称的文件夹
                }
            }
            catch (Exception ex)
            {
                returnstr = ex.Message;
            }
            return returnstr;
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="dir">文件夹路径</param>
        public static void DeleteFolder(string dir)
        {
            if (Directory.Exists(dir))
            {
                foreach (string d in Directory.GetFileSystemEntries(dir))
                {
                    if (File.Exists(d))
                    {
                        FileInfo fi = new FileInfo(d);
                        // File.Delete refuses read-only files, so the flag is cleared before
                        // deleting.
                        if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
                            fi.Attributes = FileAttributes.Normal;

                        File.Delete(d);
                    }
                    else
                        DeleteFolder(d);
                }
                // The recursive calls have already emptied the subfolders; this recursive delete
                // removes what remains and then the folder itself.
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// 文件转化成流
        /// </summary>
        /// <param name="filepath">文件物理地址</param>
        /// <returns></returns>
        public static byte[] FileToStreamSynchronization(string fielFullPath)
        {
            Mutex m = new Mutex(false, "{CB959862-29A9-415E-8B51-C430A453ECBC}");
            try
            {
                // Blocks with no timeout until the mutex is free; the finally releases it whether
                // the read succeeds or throws.
                m.WaitOne();
                byte[] myByteArray = null;
                using (Stream stream = Stream.Synchronized(File.OpenRead(fielFullPath)))
                {
                    myByteArray = new byte[stream.Length];
                    stream.Read(myByteArray, 0, myByteArray.Length);
                }
                return myByteArray;
            }
            catch (Exception)
            {
                // Exceptions propagate unchanged; the catch only rethrows.
                throw;
            }
            finally
            {
                m.ReleaseMutex();
            }
        }

        /// <summary>
        /// 文件转化成流
        /// </summary>
        /// <param name="filepath">文件物理地址</param>
        /// <returns></returns>
        public static Bitmap FileToBitmapSynchronization(string fielFullPath)
        {
            Mutex m = new Mutex(false, "{CB959862-29A9-415E-8B51-C430A453ECAB}");
            try
            {
                m.WaitOne();
                // The Bitmap keeps its source file open until it is disposed, and the caller owns
                // that disposal.
                return new Bitmap(fielFullPath);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                m.ReleaseMutex();
            }
        }

        /// <summary>
        /// 判断文件是否被使用
        /// </summary>
        /// <param name="fileName">地址</param>
        /// <returns>布尔型</returns>
        public static bool IsFileInUse(string fileName)
        {
            bool inUse = true;

            if (File.Exists(fileName))
            {
                FileStream fs = null;
                try
                {
                    // Opening with no sharing fails if any other handle is open. Any failure here,
                    // including denied access, is reported as in use.
                    fs = new FileStream(fileName, FileMode.Open, FileAccess.Read,
                        FileShare.None);

                    inUse = false;
                }
                catch
                {
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
                return inUse;//true表示正在使用,false没有使用  
            }
            else
            {
                return false;//文件不存在则返回false  
            }
        }
    }
}
