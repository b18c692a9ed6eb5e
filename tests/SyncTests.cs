/*
 * Checks two-way synchronisation between C:\data and the archive folder E:\Sync\, where each local
 * path is mirrored under its drive letter, so C:\data\a.txt pairs with E:\Sync\C\data\a.txt.
 * Synchronise sets the archive folder and the last-sync machine, lets the test lay down files and
 * settings, starts the form, runs Sync and hands back the session for the caller to dispose.
 * Results are read back through app.Read, app.Local, app.Recycled and app.Boxes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace AutomaticUSBBackup.Tests
{
    public class SyncTests
    {
        /// <summary>
        /// One hour in the past; files offset from it by a minute decide which copy is newer.
        /// </summary>
        private static readonly DateTime Earlier = DateTime.Now.AddHours(-1);

        private static AppSession Synchronise(string lastSyncMachine, Action<AppSession> files)
        {
            var app = new AppSession();
            Settings.current.DirToBackupTo = @"E:\Sync\";
            Settings.current.lastSyncMachineName = lastSyncMachine;
            files(app);
            app.Start();
            FormMain.CurrentBackupSet.ItemsToBackup = new List<string> { @"C:\data" };
            FormMain.CurrentBackupSet.Sync();
            return app;
        }

        [Fact]
        public void TheNewerCopyOfEachFileWinsAndThisMachineMadeTheLastSync()
        {
            // a.txt is newer locally and b.txt is newer in the archive, so each direction is
            // tested once.
            using (var app = Synchronise(null, a =>
            {
                a.Write(@"E:\Sync\C\data\a.txt", "archive a", Earlier);
                a.Write(@"C:\data\a.txt", "local a", Earlier.AddMinutes(1));
                a.Write(@"E:\Sync\C\data\b.txt", "archive b", Earlier.AddMinutes(1));
                a.Write(@"C:\data\b.txt", "local b", Earlier);
            }))
            {
                Assert.Equal("local a", app.Read(@"E:\Sync\C\data\a.txt"));
                Assert.Equal("archive b", app.Read(@"C:\data\b.txt"));
                // After a sync this machine is recorded as the last one to sync.
                Assert.Equal(Environment.MachineName, Settings.current.lastSyncMachineName);
                Assert.Empty(app.Boxes);
            }
        }

        [Fact]
        public void AnArchiveFileWithNoLocalCopyIsDeletedWhenThisMachineSyncedLastAndCopiedBackOtherwise()
        {
            Action<AppSession> files = a =>
            {
                a.Write(@"C:\data\keep.txt", "keep", Earlier);
                a.Write(@"E:\Sync\C\data\keep.txt", "keep", Earlier);
                a.Write(@"E:\Sync\C\data\c.txt", "archive c", Earlier);
            };
            // When this machine synced last, an archive file with no local copy counts as deleted
            // here, so it is removed and moved to the recycle folder, listed with forward slashes.
            using (var app = Synchronise(Environment.MachineName, files))
            {
                Assert.False(File.Exists(app.Local(@"E:\Sync\C\data\c.txt")));
                Assert.False(File.Exists(app.Local(@"C:\data\c.txt")));
                Assert.Equal(new[] { "E/Sync/C/data/c.txt" }, app.Recycled());
            }
            // When another machine synced last, the same file is taken as new and copied back to
            // C:\data.
            using (var app = Synchronise("ANOTHER-PC", files))
            {
                Assert.Equal("archive c", app.Read(@"C:\data\c.txt"));
                Assert.Equal("archive c", app.Read(@"E:\Sync\C\data\c.txt"));
            }
        }

        [Fact]
        public void AMissingItemStopsTheSyncWithAWarning()
        {
            // C:\data does not exist, so the sync stops with one warning and copies nothing back.
            using (var app = Synchronise(null, a => a.Write(@"E:\Sync\C\data\a.txt", "archive a")))
            {
                Assert.Equal(new[] { "Warning" }, app.Boxes);
                Assert.False(File.Exists(app.Local(@"C:\data\a.txt")));
            }
        }

        [Fact]
        public void SyncIsRefusedInTimeStampedMode()
        {
            using (var app = Synchronise(null, a =>
            {
                // Set inside the callback, so the timestamped mode is in place before Start.
                Settings.current.backupType = BackupType.TimeStamped;
                a.Write(@"C:\data\a.txt", "local a");
            }))
            {
                Assert.Equal(new[] { "Invalid use" }, app.Boxes);
                Assert.False(File.Exists(app.Local(@"E:\Sync\C\data\a.txt")));
            }
        }
    }
}
