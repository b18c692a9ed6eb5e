/*
 * Runs each backup type end to end through AppSession: a test writes archive and local files under
 * the session's drives root, starts FormMain, gives FormMain.CurrentBackupSet the folder C:\data
 * and runs Backup or Sync. It then reads the resulting files, the deleted-files folder and the
 * captions of the answered message boxes. RunBackupWithBoxes builds one shared scene of four
 * files, so the tests for each type differ only in the type and in the settings they change first.
 * Settings.current is changed before app.Start, and the backup set's items after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace AutomaticUSBBackup.Tests
{
    public class BackupTests
    {
        /// <summary>
        /// This is one hour before the class is first used. The archive copies get this time, so a
        /// local file at Earlier plus 10 s counts as newer, and one at exactly Earlier counts as
        /// having the same time.
        /// </summary>
        private static readonly DateTime Earlier = DateTime.Now.AddHours(-1);

        /// <summary>
        /// The archive holds a, b and d from an earlier run. Locally a is 10 s newer, b is gone,
        /// c is new and d has the archive copy's time. Then the backup runs with the given type.
        /// </summary>
        private static void RunBackup(AppSession app, BackupType type)
        {
            RunBackupWithBoxes(app, type);
            // Any question or warning shown during the run fails these tests; RunBackupWithBoxes
            // skips this check for tests that expect boxes.
            Assert.Empty(app.Boxes);
        }

        private static void RunBackupWithBoxes(AppSession app, BackupType type)
        {
            // The archive keeps a local path under this folder with its drive letter as the first
            // folder, so C:\data\a.txt is archived as E:\Backup\C\data\a.txt.
            Settings.current.DirToBackupTo = @"E:\Backup\";
            Settings.current.backupType = type;
            app.Write(@"E:\Backup\C\data\a.txt", "old a", Earlier);
            app.Write(@"E:\Backup\C\data\b.txt", "old b", Earlier);
            app.Write(@"E:\Backup\C\data\d.txt", "old d", Earlier);
            // This file is ten seconds newer than its archive copy, so only types that copy newer
            // files replace "old a".
            app.Write(@"C:\data\a.txt", "new a", Earlier.AddSeconds(10));
            // No time is given, so c is written now; it has no archive copy, and every type here
            // copies it.
            app.Write(@"C:\data\c.txt", "new c");
            // The time is equal to the archive copy's but the text differs, so "same d" appears
            // only where a type copies files regardless of time.
            app.Write(@"C:\data\d.txt", "same d", Earlier);
            app.Start();
            // This replaces whatever items the loaded configuration gave with the one local
            // folder, in drive-path form.
            FormMain.CurrentBackupSet.ItemsToBackup = new List<string> { @"C:\data" };
            // The asserts in the callers read the archive straight after this call returns.
            FormMain.CurrentBackupSet.Backup();
        }

        [Fact]
        public void AnAutorunBackupThatEndsByClosingMakesTheBackupAndClosesTheProgram()
        {
            using (var app = new AppSession())
            {
                app.Write(@"C:\data\a.txt", "new a");
                Settings.current.DirToBackupTo = @"E:\Backup\";
                // The configuration holds items in the file tree's form, "/\" followed by the real
                // path below the root, not as drive paths.
                Settings.current.ItemsToBackup.Add(app.TreePath(@"C:\data"));
                Settings.current.actionType = ActionType.Backup;
                Settings.current.afterActionType = AfterActionType.Close;
                // The settings are saved because Main loads the default configuration itself and
                // would not see unsaved changes.
                Settings.SaveDefaultConfig();

                // This calls Program.Main directly. Application.Run returns only once the main
                // form closes, so the test ends only if AfterActionType.Close closes the form
                // after the backup.
                typeof(FormMain).Assembly.EntryPoint.Invoke(null, null);
                Assert.Empty(app.Boxes);
                // The archive path is E:\Backup followed by the tree path without its leading "/".
                // For example, "/\tmp\x\C\data\a.txt" becomes E:\Backup\tmp\x\C\data\a.txt.
                Assert.Equal("new a", app.Read(@"E:\Backup" + app.TreePath(@"C:\data\a.txt").Substring(1)));
            }
        }

        [Fact]
        public void IncrementalCopiesNewAndNewerFilesKeepsTheRestAndSavesWhatItReplaces()
        {
            using (var app = new AppSession())
            {
                app.Write(@"C:\data\sub\e.txt", "new e");
                RunBackup(app, BackupType.Incremental);
                Assert.Equal("new a", app.Read(@"E:\Backup\C\data\a.txt"));
                Assert.Equal("old b", app.Read(@"E:\Backup\C\data\b.txt"));
                Assert.Equal("new c", app.Read(@"E:\Backup\C\data\c.txt"));
                Assert.Equal("old d", app.Read(@"E:\Backup\C\data\d.txt"));
                Assert.Equal("new e", app.Read(@"E:\Backup\C\data\sub\e.txt"));
                // Only a, the file that was overwritten, is saved. It is saved under its archive
                // drive path with the drive letter as the first folder.
                Assert.Equal(new[] { "E/Backup/C/data/a.txt" }, app.Recycled());
            }
        }

        [Fact]
        public void MirrorAlsoMovesArchiveFilesWithNoLocalCopyToTheDeletedFilesFolder()
        {
            using (var app = new AppSession())
            {
                RunBackup(app, BackupType.Mirror);
                Assert.Equal("new a", app.Read(@"E:\Backup\C\data\a.txt"));
                Assert.False(File.Exists(app.Local(@"E:\Backup\C\data\b.txt")));
                // b has no local copy, so Mirror removes it from the archive and saves it beside
                // the replaced a.
                Assert.Equal(new[] { "E/Backup/C/data/a.txt", "E/Backup/C/data/b.txt" }, app.Recycled());
            }
        }

        [Fact]
        public void WithDeletedFileProtectionOffNothingIsSaved()
        {
            using (var app = new AppSession())
            {
                // This setting turns off only the saving of files: b is still removed from the
                // archive.
                Settings.current.disableDeletedFileProtection = true;
                RunBackup(app, BackupType.Mirror);
                Assert.False(File.Exists(app.Local(@"E:\Backup\C\data\b.txt")));
                Assert.Empty(app.Recycled());
            }
        }

        [Fact]
        public void NeverOverwriteCopiesOnlyNewFiles()
        {
            using (var app = new AppSession())
            {
                RunBackup(app, BackupType.OnlyNew);
                // a stays as the archive had it, even though the local copy is newer.
                Assert.Equal("old a", app.Read(@"E:\Backup\C\data\a.txt"));
                Assert.Equal("new c", app.Read(@"E:\Backup\C\data\c.txt"));
            }
        }

        [Fact]
        public void OverwriteAllCopiesEveryFileAgain()
        {
            using (var app = new AppSession())
            {
                // d is copied even though its time equals the archive copy's.
                RunBackup(app, BackupType.Complete);
                Assert.Equal("same d", app.Read(@"E:\Backup\C\data\d.txt"));
                Assert.Equal("new a", app.Read(@"E:\Backup\C\data\a.txt"));
            }
        }

        [Fact]
        public void FreshArchiveEmptiesTheArchiveFirst()
        {
            using (var app = new AppSession())
            {
                // With deletes turned off, the FromScratch run still empties the archive,
                // including the folder of another drive, D.
                Settings.current.allowDeletes = false;
                app.Write(@"E:\Backup\D\other\x.txt", "x", Earlier);
                RunBackup(app, BackupType.FromScratch);
                Assert.False(File.Exists(app.Local(@"E:\Backup\D\other\x.txt")));
                Assert.False(File.Exists(app.Local(@"E:\Backup\C\data\b.txt")));
                Assert.Equal("same d", app.Read(@"E:\Backup\C\data\d.txt"));
            }
        }

        [Fact]
        public void TimeStampedWritesIntoANewFolderForTheRun()
        {
            using (var app = new AppSession())
            {
                RunBackup(app, BackupType.TimeStamped);
                // The run's folder is the only folder at the archive root besides C.
                string run = Directory.GetDirectories(app.Local(@"E:\Backup\")).Single(d => Path.GetFileName(d) != "C");
                // The folder name is the long date, a space, then hours, minutes and seconds
                // joined by dots, such as "14.05.09".
                Assert.Matches(new Regex(Regex.Escape(DateTime.Now.ToLongDateString()) + @" \d\d\.\d\d\.\d\d$"), run);
                Assert.Equal("new a", File.ReadAllText(Path.Combine(run, "C", "data", "a.txt")));
                // The archive's existing C folder is not touched by a time-stamped run.
                Assert.Equal("old a", app.Read(@"E:\Backup\C\data\a.txt"));
            }
        }

        [Fact]
        public void StoppingAnActionOrAMissingItemLeavesTheArchiveCompressed()
        {
            // The run is stopped during Backup, stopped during Sync, or runs to its end with an
            // item that does not exist.
            foreach (string action in new[] { "Backup", "Sync", "Missing" })
                using (var app = new AppSession())
                {
                    Settings.current.DirToBackupTo = @"E:\Backup\";
                    Settings.current.compressArchive = true;
                    app.Write(@"C:\data\a.txt", "a");
                    app.Write(@"C:\data\b.txt", "b");
                    app.Start();
                    FormMain.CurrentBackupSet.ItemsToBackup = new List<string> { @"C:\data" };
                    if (action == "Missing")
                        FormMain.CurrentBackupSet.ItemsToBackup.Add(@"C:\gone");
                    // The set's totals are computed, and the form shows them, before the action
                    // starts.
                    FormMain.CurrentBackupSet.CalcTotalBackupInfo();
                    app.Form.UpdateArchiveStats();
                    var copied = app.Control<Label>("labelFilesCopied");
                    // The label is cleared so that the first text the action writes to it raises
                    // TextChanged.
                    copied.Text = "";
                    if (action != "Missing")
                        copied.TextChanged += (s, e) => FormMain.CurrentBackupSet.RequestStop();
                    if (action == "Backup")
                        FormMain.CurrentBackupSet.Backup();
                    else
                        FormMain.CurrentBackupSet.Sync();
                    // In each case compressArchive must still be on afterwards; the message names
                    // the case that failed.
                    Assert.True(Settings.current.compressArchive, action);
                    // Directory.Delete throws if usb_bak is absent, so the test also requires the
                    // action to leave that folder under the temp folder.
                    Directory.Delete(Path.Combine(Path.GetTempPath(), "usb_bak"), true);
                }
        }

        [Fact]
        public void WhenOnlyThisRunsSavedFilesOverfillTheFolderTheUserIsAskedOnce()
        {
            foreach (var answer in new[] { DialogResult.No, DialogResult.Yes })
                using (var app = new AppSession())
                {
                    // A limit of 0 MB means that this run's saved files alone overfill the
                    // deleted-files folder.
                    Settings.current.RecycleSizeMB = 0;
                    Settings.current.promptWhenDeleteFilesDirTooSmall = true;
                    app.Answer = answer;
                    // 1536 * 1024 ASCII characters write 1.5 MB, so the two pruned files total 3
                    // MB.
                    app.Write(@"E:\Backup\C\data\big1.bin", new string('x', 1536 * 1024), Earlier);
                    app.Write(@"E:\Backup\C\data\big2.bin", new string('x', 1536 * 1024), Earlier);
                    RunBackupWithBoxes(app, BackupType.Mirror);
                    if (answer == DialogResult.No)
                    {
                        // Answering No shows one question, turns the prompt setting off, saves
                        // nothing and still prunes big2.
                        Assert.Equal(new[] { "Question" }, app.Boxes);
                        Assert.False(Settings.current.promptWhenDeleteFilesDirTooSmall);
                        Assert.Empty(app.Recycled());
                        Assert.False(File.Exists(app.Local(@"E:\Backup\C\data\big2.bin")));
                    }
                    else
                    {
                        // Answering Yes is followed by a warning, and big2 stays in the archive.
                        Assert.Equal(new[] { "Question", "Warning" }, app.Boxes);
                        Assert.True(File.Exists(app.Local(@"E:\Backup\C\data\big2.bin")));
                    }
                }
        }

        [Fact]
        public void TheDeletedFilesFolderIsTrimmedOldestRunFirst()
        {
            using (var app = new AppSession())
            {
                // Each earlier run below holds 1.5 MB, which alone is over this 1 MB limit.
                Settings.current.RecycleSizeMB = 1;
                foreach (var run in new[] { ("oldest", -2), ("older", -1) })
                {
                    string folder = Path.Combine(app.RecycleFolder, run.Item1);
                    Directory.CreateDirectory(folder);
                    File.WriteAllBytes(Path.Combine(folder, "big.bin"), new byte[1536 * 1024]);
                    // The oldest run is dated two days ago and the older run one day ago; trimming
                    // goes by these folder times.
                    Directory.SetLastWriteTime(folder, DateTime.Now.AddDays(run.Item2));
                }
                RunBackup(app, BackupType.Incremental);
                // After the run, the folder holds this run's a.txt and one big.bin; the oldest
                // run's folder is the one that was removed.
                Assert.Equal(new[] { "E/Backup/C/data/a.txt", "big.bin" }, app.Recycled());
                Assert.False(Directory.Exists(Path.Combine(app.RecycleFolder, "oldest")));
            }
        }
    }
}
