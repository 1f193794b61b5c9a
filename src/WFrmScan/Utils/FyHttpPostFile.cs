/*
 * Uploads one file per call as a multipart form POST to PostInterFace, resolved against
 * BaseAddress, and returns the response status. Both overloads build a new HttpClient, send a
 * single part marked as an attachment with the file name, and block until the response arrives.
 */
using log4net;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Utils
{
    /// <summary>
    /// 上传文件
    /// </summary>
    public class FyHttpPostFile
    {
        /// <summary>
        /// PostInterFace is resolved by URI rules: with a base ending "/api/", "upload" gives
        /// "/api/upload", but with a base ending "/api" it replaces the last segment.
        /// </summary>
        public FyHttpPostFile(string BaseAddress, string PostInterFace)
        {
            this.BaseAddress = BaseAddress;
            this.PostInterFace = PostInterFace;
        }

        string BaseAddress = string.Empty;
        string PostInterFace = string.Empty;

        public HttpStatusCode postFile(string filepath)
        {
            HttpStatusCode status = HttpStatusCode.InternalServerError;
            using (HttpClient httpclient = new HttpClient())
            {
                using (var content = new MultipartFormDataContent())
                {
                    httpclient.BaseAddress = new Uri(BaseAddress);
                    var fileContent = new ByteArrayContent(System.IO.File.ReadAllBytes(filepath));
                    var name = System.IO.Path.GetFileName(filepath);
                    fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                    {
                        FileName = name
                    };
                    content.Add(fileContent);
                    // Blocking on Result turns network failures into exceptions. Error statuses
                    // such as 404 are returned rather than thrown, so the initial
                    // InternalServerError is replaced whenever a response arrives.
                    var result = httpclient.PostAsync(PostInterFace, content).Result;
                    status = result.StatusCode;

                }
            }
            return status;
        }

        /// <summary>
        /// Same upload, but with bytes already in memory; filename sets only the name sent to the
        /// server.
        /// </summary>
        public HttpStatusCode postFile(string filename,byte[] file)
        {
            HttpStatusCode status = HttpStatusCode.InternalServerError;
            using (HttpClient httpclient = new HttpClient())
            {
                using (var content = new MultipartFormDataContent())
                {
                    httpclient.BaseAddress = new Uri(BaseAddress);
                    var fileContent = new ByteArrayContent(file);
                    fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                    {
                        FileName = filename
                    };
                    content.Add(fileContent);
                    var result = httpclient.PostAsync(PostInterFace, content).Result;
                    status = result.StatusCode;

                }
            }
            return status;
        }
    }

}
