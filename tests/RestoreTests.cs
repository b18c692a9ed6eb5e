/*
 * Runs restores through FormMain.CurrentBackupSet on the archive that WithArchive builds. The
 * archive holds C\data\a.txt and C\data\sub\b.txt, while the only local file is a.txt, holding
 * other text. The tests check which local files end up with the archive's text and which replaced
 * local files are saved in the deleted-files folder. They also check the boxes shown when a
 * restore is refused.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AutomaticUSBBackup.Tests
{
    public class RestoreTests
    {
        /// <summary>
        /// The caller owns the returned session and disposes it.
        /// </summary>
        private static AppSession WithArchive()
        {
            var app = new AppSession();
            Settings.current.DirToBackupTo = @"E:\Backup\";
            app.Write(@"E:\Backup\C\data\a.txt", "archived a");
            app.Write(@"E:\Backup\C\data\sub\b.txt", "archived b");
            app.Write(@"C:\data\a.txt", "local a");
            return app;
        }

        [Fact]
        public void RestoreAllPutsTheArchiveBackAndSavesEachReplacedLocalFile()
        {
            using (var app = WithArchive())
            {
                app.Start();
                // No items are chosen before this call, and the whole archive is restored.
                FormMain.CurrentBackupSet.Restore();
                Assert.Equal("archived a", app.Read(@"C:\data\a.txt"));
                Assert.Equal("archived b", app.Read(@"C:\data\sub\b.txt"));
                // Only a.txt existed locally, so only it is saved, under its local drive path.
                Assert.Equal(new[] { "C/data/a.txt" }, app.Recycled());
                Assert.Empty(app.Boxes);
            }
        }

        [Fact]
        public void ALocalFileThatCannotBeSavedInTheDeletedFilesFolderIsKept()
        {
            using (var app = WithArchive())
            {
                app.Start();
                // An earlier run in the same second already saved an a.txt there, so the copy fails.
                for (int second = 0; second < 5; second++)
                {
                    // Folders are made for now and each of the next four seconds, so the run's
                    // folder already holds an a.txt even if the restore starts a few seconds late.
                    DateTime t = DateTime.Now.AddSeconds(second);
                    // The name uses the same form as the run folders: the long date, a space, then
                    // hh.mm.ss.
                    string run = string.Format("{0} {1:00}.{2:00}.{3:00}", t.ToLongDateString(), t.Hour, t.Minute, t.Second);
                    Directory.CreateDirectory(Path.Combine(app.RecycleFolder, run, "C", "data"));
                    File.WriteAllText(Path.Combine(app.RecycleFolder, run, "C", "data", "a.txt"), "saved before");
                }
                FormMain.CurrentBackupSet.Restore();
                // a.txt keeps its local text because it could not be saved first; b.txt is still
                // restored.
                Assert.Equal("local a", app.Read(@"C:\data\a.txt"));
                Assert.Equal("archived b", app.Read(@"C:\data\sub\b.txt"));
            }
        }

        [Fact]
        public void RestoreIsRefusedWhenDisabledAndInTimeStampedMode()
        {
            using (var app = WithArchive())
            {
                Settings.current.disableRestore = true;
                app.Start();
                // The private handler is called directly; disableRestore makes it refuse with the
                // "Cannot proceed" box.
                app.Call("runRestore");
                Assert.Equal(new[] { "Cannot proceed" }, app.Boxes);

                Settings.current.backupType = BackupType.TimeStamped;
                // The refusal here comes from Restore itself, so it does not depend on the form's
                // handler.
                FormMain.CurrentBackupSet.Restore();
                Assert.Equal(new[] { "Cannot proceed", "Invalid use" }, app.Boxes);
                Assert.Equal("local a", app.Read(@"C:\data\a.txt"));
                // Neither refusal changed any local file.
                Assert.False(File.Exists(app.Local(@"C:\data\sub\b.txt")));
            }
        }

        [Fact]
        public void RestoreSelectedBringsBackOnlyTheFolderCheckedInTheArchiveTree()
        {
            using (var app = WithArchive())
            {
                app.Start();
                // Starting at the archive tree's root, each step expands a node and then takes its
                // child named C, then data, then sub.
                TreeNode node = app.Form.threeStateTreeViewArchiveBrowser.Nodes[0];
                foreach (string name in new[] { "C", "data", "sub" })
                {
                    node.Expand();
                    node = node.Nodes.Cast<TreeNode>().Single(n => n.Name == name);
                }
                ((ThreeStateTreeNode)node).Toggle();

                app.Call("UpdateSettings");
                FormMain.CurrentBackupSet.RestoreSelected();
                // Only the checked folder's b.txt comes back; a.txt lies outside it and keeps its
                // local text.
                Assert.Equal("archived b", app.Read(@"C:\data\sub\b.txt"));
                Assert.Equal("local a", app.Read(@"C:\data\a.txt"));
            }
        }
    }
}
