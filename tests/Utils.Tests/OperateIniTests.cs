/*
 * Tests OperateINI on a unique temporary INI file: writing and reading keys, tolerant parsing of
 * hand-written files, defaults for a missing file and values stored encrypted.
 */
using System;
using System.IO;
using Xunit;

namespace Utils.Tests
{
    public class OperateIniTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");

        public void Dispose()
        {
            // File.Delete does nothing when the file was never created.
            File.Delete(file);
        }

        [Fact]
        public void WrittenValuesReadBack()
        {
            OperateINI.WriteIniKeys("Server", "Address", "http://127.0.0.1:8085/", false, file);
            OperateINI.WriteIniKeys("Server", "Interface", "api/upload", false, file);
            OperateINI.WriteIniKeys("Scan", "Dpi", "300", false, file);
            // Rewriting Address replaces its value in place, so the section still lists one
            // Address before Interface.
            OperateINI.WriteIniKeys("Server", "Address", "http://localhost/", false, file);
            Assert.True(OperateINI.ExistINIFile(file));
            Assert.Equal("http://localhost/", OperateINI.ReadString("Server", "Address", "", false, file));
            Assert.Equal("300", new OperateINI().ReadIniKeys("Scan", "Dpi", file));
            Assert.Equal("none", OperateINI.ReadString("Scan", "Color", "none", false, file));
            // ReadIniAllKeys returns raw key=value lines in file order.
            Assert.Equal(new[] { "Address=http://localhost/", "Interface=api/upload" }, OperateINI.ReadIniAllKeys("Server", file));
        }

        [Fact]
        public void HandWrittenFileIsReadWithoutCaseAndSpaces()
        {
            // The hand-written file has a comment, spaces around names and values, a blank line
            // and no final newline; lookups ignore case and surrounding spaces.
            File.WriteAllText(file, "; 配置\r\n[ Server ]\r\n  Address = http://x/  \r\n\r\n[Scan]\r\nDpi=300");
            Assert.Equal("http://x/", OperateINI.ReadString("server", "ADDRESS", "", false, file));
            // Writing to "server" joins the existing [ Server ] section; existing lines keep their
            // original text, new keys are appended at the end of their section, and the comment
            // stays first.
            OperateINI.WriteIniKeys("server", "Interface", "up", false, file);
            OperateINI.WriteIniKeys("Scan", "Color", "gray", false, file);
            Assert.Equal(new[] { "Address = http://x/", "Interface=up" }, OperateINI.ReadIniAllKeys("Server", file));
            Assert.Equal(new[] { "Dpi=300", "Color=gray" }, OperateINI.ReadIniAllKeys("Scan", file));
            Assert.StartsWith("; 配置", File.ReadAllText(file));
        }

        [Fact]
        public void MissingFileReadsDefault()
        {
            Assert.False(OperateINI.ExistINIFile(file));
            Assert.Equal("def", OperateINI.ReadString("Server", "Address", "def", false, file));
            Assert.Empty(OperateINI.ReadIniAllKeys("Server", file));
        }

        [Fact]
        public void DecryptedValueIsStoredEncrypted()
        {
            OperateINI.WriteIniKeys("User", "Password", "密码", true, file);
            // Reading without decryption returns the stored ciphertext, which must equal
            // EncryptDes of the plain value.
            string stored = OperateINI.ReadString("User", "Password", "", false, file);
            Assert.Equal(OperateINI.EncryptDes("密码"), stored);
            Assert.DoesNotContain("密码", File.ReadAllText(file));
            Assert.Equal("密码", OperateINI.ReadString("User", "Password", "", true, file));
        }
    }
}
