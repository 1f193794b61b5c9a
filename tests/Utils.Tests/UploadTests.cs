/*
 * Runs UploadServer.exe under mono as a separate process on a free loopback port and checks that
 * FyHttpPostFile uploads land in the folder with the same bytes and names, and that an unserved
 * interface gives 404.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Utils.Tests
{
    public class UploadTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string address;
        private readonly Process server;

        public UploadTests()
        {
            // Port 0 lets the OS pick a free port, released again so the server can bind it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            server = Process.Start(new ProcessStartInfo("mono", "UploadServer.exe " + address + "api/upload/ " + folder)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            });
            // The server prints one line once listening, so waiting for it keeps tests from
            // posting before it is up.
            server.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            // The server loops forever, so it is killed and awaited before its folder is deleted.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void PostFileStoresSameBytesUnderName()
        {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            try
            {
                FyHttpPostFile post = new FyHttpPostFile(address, "api/upload");
                Assert.Equal(HttpStatusCode.OK, post.postFile(file));
                // The overload taking a name and bytes keeps a non-ASCII file name intact on the
                // server.
                Assert.Equal(HttpStatusCode.OK, post.postFile("扫描.jpg", new byte[] { 4, 5 }));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(folder, Path.GetFileName(file))));
                Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(Path.Combine(folder, "扫描.jpg")));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void UnservedInterfaceGivesNotFound()
        {
            Assert.Equal(HttpStatusCode.NotFound, new FyHttpPostFile(address, "api/other").postFile("a.jpg", new byte[] { 1 }));
        }
    }
}
