using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace AutomaticUSBBackup.Tests
{
    public class BackupTests
    {
        [Fact]
        public void IncrementalBackupMirrorsEachItemUnderItsDriveLetter()
        {
            using (var app = new AppSession())
            {
                app.Write(@"C:\data\a.txt", "one");
                app.Write(@"C:\data\sub\b.txt", "two");
                Settings.current.DirToBackupTo = @"E:\Backup\";
                app.Start();
                FormMain.CurrentBackupSet.ItemsToBackup = new List<string> { @"C:\data" };
                FormMain.CurrentBackupSet.Backup();
                Assert.Equal("one", File.ReadAllText(app.Local(@"E:\Backup\C\data\a.txt")));
                Assert.Equal("two", File.ReadAllText(app.Local(@"E:\Backup\C\data\sub\b.txt")));
                Assert.Empty(app.Boxes);
            }
        }
    }
}
