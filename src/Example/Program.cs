/*
 * Reads the upload server address and interface from the INI file given as the first argument,
 * converts the image given as the second to JPEG bytes, uploads them named by their MD5 hex plus
 * .jpg, and logs the HTTP status, or logs an error and stops when the image can't be read.
 */
using System.IO;
using System.Net;
using Utils;

namespace Example
{
    /// <summary>
    /// 示例：读取INI中的服务器地址，把图片转成JPEG，以MD5命名上传，并记录日志
    /// 用法：Example.exe 配置文件.ini 图片路径
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string ini = Path.GetFullPath(args[0]);
            string baseAddress = OperateINI.ReadString("Server", "BaseAddress", "", false, ini);
            string postInterFace = OperateINI.ReadString("Server", "PostInterFace", "", false, ini);
            byte[] jpeg = CommUtils.ImageDatabytes(args[1]);
            if (jpeg == null)
            {
                ClientLog.Log.Error("不是图片: " + args[1]);
                return;
            }
            string name = CommUtils.GetMD5HashFromByteArray(jpeg) + ".jpg";
            HttpStatusCode status = new FyHttpPostFile(baseAddress, postInterFace).postFile(name, jpeg);
            ClientLog.Log.Info(name + " -> " + baseAddress + postInterFace + ": " + status);
        }
    }
}
