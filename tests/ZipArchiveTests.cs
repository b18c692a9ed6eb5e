using System.IO;
using Xunit;
using ZipEncrypt;

namespace AutomaticUSBBackup.Tests
{
    public class ZipArchiveTests
    {
        [Fact]
        public void FileAddedWithPasswordIsListedAndExtractsToTheSameBytes()
        {
            string dir = TestFolder.Create();
            string source = Path.Combine(dir, "file.txt");
            File.WriteAllBytes(source, new byte[] { 1, 2, 3, 250 });

            var archive = new ZipArchive(Path.Combine(dir, "archive.zip"), "bob");
            archive.AddFile(source, @"docs\", false);

            Assert.Equal(new[] { "docs/file.txt" }, archive.GetFiles("", SearchOption.AllDirectories));
            string extracted = Path.Combine(dir, "out", "file.txt");
            archive.Extract(@"docs\file.txt", extracted, false);
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(extracted));
        }
    }
}
