/*
 * Tests FileUtils against a fresh temporary folder per test: text write and read, recursive copy
 * and delete, loading bytes and bitmaps, and detecting files held open elsewhere.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace Utils.Tests
{
    public class FileUtilsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own unique folder,
        /// created in the constructor and removed in Dispose.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public FileUtilsTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The delete test removes the folder itself, so Dispose checks first.
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void WriteReplacesAllTextAndReadGivesItBack()
        {
            string file = Path.Combine(dir, "a.txt");
            FileUtils.Write("a longer first text", file);
            // Writing a shorter text over a longer one proves Write truncates instead of leaving
            // the old tail.
            FileUtils.Write("short", file);
            Assert.Equal("short", FileUtils.Read(file));
        }

        [Fact]
        public void CopyFolderCopiesTreeIntoTarget()
        {
            string src = Path.Combine(dir, "src"), dst = Path.Combine(dir, "dst");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "a.txt"), "a");
            File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "b");
            Assert.Equal("success", FileUtils.CopyFolder(src, dst));
            Assert.Equal("a", File.ReadAllText(Path.Combine(dst, "a.txt")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(dst, "sub", "b.txt")));
            // A missing source gives a message naming the path instead of "success".
            Assert.Contains("missing", FileUtils.CopyFolder(Path.Combine(dir, "missing"), dst));
        }

        [Fact]
        public void DeleteFolderRemovesTreeWithReadOnlyFiles()
        {
            string sub = Path.Combine(dir, "sub");
            Directory.CreateDirectory(sub);
            File.WriteAllText(Path.Combine(sub, "ro.txt"), "x");
            // The read-only file must still be removed, and the second call on the already deleted
            // folder must not throw.
            File.SetAttributes(Path.Combine(sub, "ro.txt"), FileAttributes.ReadOnly);
            FileUtils.DeleteFolder(dir);
            Assert.False(Directory.Exists(dir));
            FileUtils.DeleteFolder(dir);
        }

        [Fact]
        public void SynchronizedLoadsGiveBytesAndBitmap()
        {
            string file = Path.Combine(dir, "a.png");
            using (Bitmap bmp = new Bitmap(5, 2))
            {
                bmp.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
            Assert.Equal(File.ReadAllBytes(file), FileUtils.FileToStreamSynchronization(file));
            using (Bitmap bmp = FileUtils.FileToBitmapSynchronization(file))
            {
                Assert.Equal(5, bmp.Width);
            }
        }

        [Fact]
        public void IsFileInUseWhileHeldExclusively()
        {
            string file = Path.Combine(dir, "a.txt");
            Assert.False(FileUtils.IsFileInUse(file));
            File.WriteAllText(file, "x");
            // FileShare.None holds the file exclusively, so IsFileInUse reports true only while
            // the stream is open; a missing file counts as not in use.
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                Assert.True(FileUtils.IsFileInUse(file));
            }
            Assert.False(FileUtils.IsFileInUse(file));
        }
    }
}
