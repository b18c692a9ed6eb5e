/*
 * Exercises the ZipEncrypt ZipArchive, the password-protected Archive built on a root folder, and
 * the ZipEncrypt assembly run as a program under mono. Entries are added with backslash folder
 * paths but listed with forward slashes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;
using ZipEncrypt;

namespace AutomaticUSBBackup.Tests
{
    public class ZipArchiveTests
    {
        [Fact]
        public void FileAddedWithPasswordIsListedAndExtractsToTheSameBytes()
        {
            using var folder = new TestFolder();
            string dir = folder.Path;
            string source = Path.Combine(dir, "file.txt");
            // The byte 250 checks that a value above 127 survives the round trip.
            File.WriteAllBytes(source, new byte[] { 1, 2, 3, 250 });

            var archive = new ZipArchive(Path.Combine(dir, "archive.zip"), "bob");
            // The docs\ prefix gives the entry docs/file.txt.
            archive.AddFile(source, @"docs\", false);

            Assert.Equal(new[] { "docs/file.txt" }, archive.GetFiles("", SearchOption.AllDirectories));
            string extracted = Path.Combine(dir, "out", "file.txt");
            archive.Extract(@"docs\file.txt", extracted, false);
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(extracted));

            // The same file is added at the top level and removed, leaving only the docs entry, so
            // the removal matched the full entry name.
            archive.AddFile(source, "", false);
            archive.RemoveFile("file.txt");
            Assert.Equal(new[] { "docs/file.txt" }, archive.GetFiles("", SearchOption.AllDirectories));
        }

        [Fact]
        public void TheZipArchiveHoldsFilesAndFoldersAndGivesThemBackWithThePassword()
        {
            using var folder = new TestFolder();
            string dir = folder.Path;
            string source = Path.Combine(dir, "a.txt");
            File.WriteAllText(source, "zipped");
            // Zip time stamps have two-second resolution, so an even second comes back exactly.
            File.SetLastWriteTime(source, new DateTime(2020, 5, 6, 7, 8, 10));
            // The root ends in "/" while the paths below it use backslashes.
            string root = Path.Combine(dir, "archive") + "/";
            var archive = new Archive(root, true, "secret");

            archive.CreateDirectory(root + @"C\empty\");
            Assert.True(archive.CopyFileInto(source, root + @"C\data\a.txt", false));
            // Copying onto an existing entry without overwrite is refused; with overwrite it
            // succeeds.
            Assert.False(archive.CopyFileInto(source, root + @"C\data\a.txt", false));
            Assert.True(archive.CopyFileInto(source, root + @"C\data\a.txt", true));

            Assert.Contains(root + @"C\data\a.txt", archive.GetFiles(root, SearchOption.AllDirectories));
            // Only the top folder C\ is listed, with a trailing backslash.
            Assert.Equal(new[] { root + @"C\" }, archive.GetDirectories(root, SearchOption.TopDirectoryOnly));
            Assert.True(archive.DirectoryExists(root + @"C\empty\"));
            // empty exists only under C, so it is not found at the root.
            Assert.False(archive.DirectoryExists(root + @"empty\"));
            Assert.True(archive.FileExists(root + @"C\data\a.txt"));
            // "zipped" is 6 bytes.
            Assert.Equal(6, archive.FileLength(root + @"C\data\a.txt"));
            Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 10), archive.GetDateOfFile(root + @"C\data\a.txt"));

            string back = Path.Combine(dir, "back", "a.txt");
            Assert.True(archive.CopyFileOutOf(root + @"C\data\a.txt", back, false));
            Assert.Equal("zipped", File.ReadAllText(back));
            // With the wrong password the copy fails, and the target is either not created or left
            // empty.
            Assert.False(new Archive(root, true, "wrong").CopyFileOutOf(root + @"C\data\a.txt", back + ".2", false));
            Assert.True(!File.Exists(back + ".2") || File.ReadAllText(back + ".2") == "");

            // Deleting the file and the empty folder leaves no files.
            archive.Delete(root + @"C\data\a.txt");
            Assert.False(archive.FileExists(root + @"C\data\a.txt"));
            archive.DeleteDirectory(root + @"C\empty\");
            Assert.Empty(archive.GetFiles(root, SearchOption.AllDirectories));
        }

        [Fact]
        public void ZipEncryptWritesBothZipsOpeningWithThePasswordBob()
        {
            using var folder = new TestFolder();
            string dir = folder.Path;
            Directory.CreateDirectory(Path.Combine(dir, "testdir"));
            File.WriteAllText(Path.Combine(dir, "testdir", "file.txt"), "hello");
            // The ZipEncrypt assembly is run as a program under mono in the temporary folder,
            // capturing its output.
            var start = new ProcessStartInfo("mono", "\"" + typeof(ZipArchive).Assembly.Location + "\"")
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // MONO_IOMAP=all makes mono accept backslash paths and ignore case in file names.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process run = Process.Start(start))
            {
                // Output is read to the end before waiting, so a full pipe cannot block the child.
                Assert.Equal("Hopefully wrote a archive.zip with password 'bob'", run.StandardOutput.ReadToEnd().Trim());
                run.WaitForExit();
            }
            // Both zips written by the program must extract with the password bob.
            foreach (string zip in new[] { "FastZip.zip", "archive.zip" })
            {
                string output = Path.Combine(dir, zip + ".txt");
                new ZipArchive(Path.Combine(dir, zip), "bob").Extract("file.txt", output, false);
                Assert.Equal("hello", File.ReadAllText(output));
            }
        }
    }
}
