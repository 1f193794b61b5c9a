/*
 * Unit tests pinning the observable behaviour of CommUtils helpers: text cutting, background
 * threads, GUID and MD5 hex, scan image paths, JPEG conversion and Base64 in a named encoding.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Utils.Tests
{
    public class CommUtilsTests
    {
        [Fact]
        public void GetSubTxtCutsLongTextOnly()
        {
            // Text over the limit of 5 comes back as its first three characters plus "...",
            // shorter text is unchanged, and null passes through as null.
            Assert.Equal("abc...", CommUtils.GetSubTxt("abcdefg", 5));
            Assert.Equal("abcd", CommUtils.GetSubTxt("abcd", 5));
            Assert.Null(CommUtils.GetSubTxt(null, 5));
        }

        [Fact]
        public void ThreadStartRunsActionOnBackgroundThread()
        {
            Thread ran = null;
            bool background = false;
            Thread t = CommUtils.ThreadStart(() => { ran = Thread.CurrentThread; background = ran.IsBackground; });
            // Join with a 5 second bound fails the test instead of hanging if the action never
            // finishes.
            Assert.True(t.Join(5000));
            Assert.Same(t, ran);
            Assert.True(background);
        }

        [Fact]
        public void GenerateGuid16StringIsHex()
        {
            Assert.Matches("^[0-9a-f]+$", CommUtils.GenerateGuid16String(Guid.NewGuid()));
        }

        [Fact]
        public void GetHashRealFileFindsOrPlacesScanImage()
        {
            // GetHashRealFile resolves names under ScanImages in the application base directory,
            // so the test builds that folder with a uniquely named exam file in it.
            string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScanImages");
            string exam = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, exam + ".jpg"), "x");
            try
            {
                // A root file named exam.jpg is returned as is; otherwise the path becomes
                // ScanImages/exam/b1/name and that folder is created, while an empty exam or a
                // null batch returns the name unchanged.
                Assert.Equal(Path.Combine(root, exam + ".jpg"), CommUtils.GetHashRealFile(exam + ".jpg", exam, "b1"));
                Assert.Equal(Path.Combine(root, exam, "b1", "a.jpg"), CommUtils.GetHashRealFile("a.jpg", exam, "b1"));
                Assert.True(Directory.Exists(Path.Combine(root, exam, "b1")));
                Assert.Equal("a.jpg", CommUtils.GetHashRealFile("a.jpg", "", "b1"));
                Assert.Equal("a.jpg", CommUtils.GetHashRealFile("a.jpg", exam, null));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void GetMD5HashFromByteArrayGivesUpperHex()
        {
            // MD5 of "abc" as uppercase hex without separators; null input yields an empty string.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", CommUtils.GetMD5HashFromByteArray(Encoding.ASCII.GetBytes("abc")));
            Assert.Equal("", CommUtils.GetMD5HashFromByteArray(null));
        }

        [Fact]
        public void ImageDatabytesGivesJpegOrNull()
        {
            // The temp file has a non-image extension, so the conversion can't rely on the
            // extension.
            string png = Path.GetTempFileName();
            try
            {
                using (Bitmap bmp = new Bitmap(4, 3))
                {
                    bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                }
                byte[] jpeg = CommUtils.ImageDatabytes(png);
                // 0xFF 0xD8 is the JPEG start-of-image marker, and decoding the bytes back keeps
                // the width of 4.
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { jpeg[0], jpeg[1] });
                using (Bitmap back = new Bitmap(new MemoryStream(jpeg)))
                {
                    Assert.Equal(4, back.Width);
                }
                File.WriteAllText(png, "no image");
                // Non-image content and a missing file both give null rather than throwing.
                Assert.Null(CommUtils.ImageDatabytes(png));
                Assert.Null(CommUtils.ImageDatabytes(png + ".missing"));
            }
            finally
            {
                File.Delete(png);
            }
        }

        [Fact]
        public void Base64RoundTripsInNamedEncoding()
        {
            string code = CommUtils.EncodeBase64("gb2312", "扫描客户端");
            Assert.Equal(Convert.ToBase64String(Encoding.GetEncoding("gb2312").GetBytes("扫描客户端")), code);
            Assert.Equal("扫描客户端", CommUtils.DecodeBase64("gb2312", code));
            // An empty encoding name falls back to an encoding that gives YWJj for abc, and an
            // unknown name makes DecodeBase64 return its input unchanged.
            Assert.Equal("YWJj", CommUtils.EncodeBase64("", "abc"));
            Assert.Equal("abc", CommUtils.DecodeBase64("", "YWJj"));
            Assert.Equal("YWJj", CommUtils.DecodeBase64("no-such-encoding", "YWJj"));
        }
    }
}
