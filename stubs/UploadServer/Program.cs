// Stand-in for the upload interface of WFrmScan's scanning server, which can't be had here.
// mono UploadServer.exe <prefix> <folder>: saves each file part POSTed to the prefix into the folder
// under its file name and answers 200 OK; any other path gets 404.
using System;
using System.IO;
using System.Net;
using System.Net.Http;

namespace UploadServer
{
    /// <summary>
    /// 上传接口的替身
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Uri prefix = new Uri(args[0]);
            string path = prefix.AbsolutePath.TrimEnd('/');
            Directory.CreateDirectory(args[1]);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix.GetLeftPart(UriPartial.Authority) + "/");
            listener.Start();
            Console.WriteLine("listening on " + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                if (context.Request.Url.AbsolutePath.TrimEnd('/') == path)
                {
                    StreamContent content = new StreamContent(context.Request.InputStream);
                    content.Headers.TryAddWithoutValidation("Content-Type", context.Request.ContentType);
                    foreach (HttpContent part in content.ReadAsMultipartAsync().Result.Contents)
                    {
                        string name = Path.GetFileName(part.Headers.ContentDisposition.FileName.Trim('"'));
                        File.WriteAllBytes(Path.Combine(args[1], name), part.ReadAsByteArrayAsync().Result);
                    }
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }
    }
}
