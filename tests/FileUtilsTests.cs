/*
 * Checks FileUtils helpers without a form: the round trip of a kept password, and the conversion
 * of a network item between its tree, file-system and archive forms.
 */
using Xunit;

namespace AutomaticUSBBackup.Tests
{
    public class FileUtilsTests
    {
        [Fact]
        public void TheKeptPasswordDecryptsToWhatWasTypedAndAnEmptyOneStaysEmpty()
        {
            // The kept form must differ from what was typed and be upper-case hexadecimal; the
            // non-ASCII character checks that the round trip keeps it.
            string kept = FileUtils.Encrypt("pässword 1");
            Assert.NotEqual("pässword 1", kept);
            Assert.Matches("^[0-9A-F]+$", kept);
            Assert.Equal("pässword 1", FileUtils.Decrypt(kept));
            // Empty input stays empty both ways, and Decrypt also turns null into "".
            Assert.Equal("", FileUtils.Encrypt(""));
            Assert.Equal("", FileUtils.Decrypt(""));
            Assert.Equal("", FileUtils.Decrypt(null));
        }

        [Fact]
        public void ANetworkItemConvertsBetweenTreeFileSystemAndArchiveForms()
        {
            // A network item is the workgroup followed directly by the UNC path
            // \\SERVER\share\docs.
            string item = @"WORKGROUP\\SERVER\share\docs";
            Assert.Equal("WORKGROUP", FileUtils.GetWorkgroup(item));
            Assert.Equal(@"\\SERVER\share\docs", FileUtils.ConvertNetworkItemToFileSystem(item));
            Assert.Equal(@"WORKGROUP\SERVER\share\docs", FileUtils.ConvertNetworkItemToBackupArchive(item));
            Assert.Equal(@"My Network Places\Entire Network\Microsoft Windows Network\WORKGROUP\SERVER\share\docs",
                FileUtils.ConvertNetworkItemToTreeview(item));
            Assert.True(FileUtils.ConvertArchiveItemToNetworkFileSystem(item));
            // This gives true for a server, share and folder, and false for a bare server.
            Assert.False(FileUtils.ConvertArchiveItemToNetworkFileSystem(@"\\SERVER"));
            // A server and share with nothing below them counts as invalid.
            Assert.True(FileUtils.InvalidNetworkPath(@"\\SERVER\share"));
            Assert.False(FileUtils.InvalidNetworkPath(@"\\SERVER\share\docs\more"));

            // Drive paths pass through both conversions unchanged and have no workgroup.
            Assert.Equal(@"C:\data", FileUtils.ConvertNetworkItemToFileSystem(@"C:\data"));
            Assert.Equal(@"C:\data", FileUtils.ConvertNetworkItemToTreeview(@"C:\data"));
            Assert.Equal("", FileUtils.GetWorkgroup(@"C:\data"));
        }
    }
}
