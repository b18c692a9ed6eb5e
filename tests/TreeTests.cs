/*
 * Drives the three-state file browser tree and the window that verifies backup items. Find walks
 * the tree one backslash-separated segment at a time by node Name, matching paths built by
 * app.TreePath. The tests toggle nodes and check how the state spreads to children and parents,
 * how UpdateSettings turns checked nodes into ItemsToBackup, how saved items are checked again on
 * Start, and how the verify window's background worker drops missing items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AutomaticUSBBackup.Tests
{
    public class TreeTests
    {
        /// <summary>
        /// Single throws when a segment is missing or matches twice, so a wrong path fails the test
        /// instead of returning a wrong node.
        /// </summary>
        private static ThreeStateTreeNode Find(TreeNodeCollection nodes, string treePath)
        {
            TreeNode node = null;
            foreach (string part in treePath.Split('\\'))
            {
                node = nodes.Cast<TreeNode>().Single(n => n.Name == part);
                nodes = node.Nodes;
            }
            return (ThreeStateTreeNode)node;
        }

        [Fact]
        public void CheckingAFolderChecksItsSubtreeAndAChangedChildLeavesTheParentPartlyChosen()
        {
            using (var app = new AppSession())
            {
                app.Write(@"C:\data\a.txt", "a");
                app.Write(@"C:\data\sub\b.txt", "b");
                app.Start();
                ThreeStateTreeView tree = app.Form.treeViewFileBrowser;
                // The folder is checked by its path, which checks its whole subtree.
                FileUtils.ToggleTreeNodeInEntireTreeUsingText(tree, app.TreePath(@"C:\data"), CheckBoxState.Checked, true);

                ThreeStateTreeNode data = Find(tree.Nodes, app.TreePath(@"C:\data"));
                Assert.Equal(CheckBoxState.Checked, data.State);
                Assert.All(data.Nodes.Cast<TreeNode>(), child => Assert.True(child.Checked));

                ThreeStateTreeNode file = (ThreeStateTreeNode)data.Nodes.Cast<TreeNode>().Single(n => n.Name == "a.txt");
                // Unchecking one child leaves the folder partly chosen.
                file.Toggle();
                Assert.Equal(CheckBoxState.Unchecked, file.State);
                Assert.Equal(CheckBoxState.Indeterminate, data.State);

                // Toggling a partly chosen folder unchecks it with its subtree; checking sub alone
                // then makes it partly chosen again.
                data.Toggle();
                Assert.Equal(CheckBoxState.Unchecked, data.State);
                ((ThreeStateTreeNode)data.Nodes.Cast<TreeNode>().Single(n => n.Name == "sub")).Toggle();
                Assert.Equal(CheckBoxState.Indeterminate, data.State);

                // Only the fully checked sub folder is saved, not its partly chosen parent.
                app.Call("UpdateSettings");
                Assert.Equal(new[] { app.TreePath(@"C:\data\sub") }, Settings.current.ItemsToBackup);

                // From Indeterminate one toggle gives Unchecked and the next gives Checked, so two
                // toggles end on Checked.
                data.Toggle();
                data.Toggle();
                Assert.Equal(CheckBoxState.Checked, data.State);
                // The folder is unchecked again, so toggling sub goes from Unchecked to Checked.
                data.Toggle();
                ThreeStateTreeNode sub = (ThreeStateTreeNode)data.Nodes.Cast<TreeNode>().Single(n => n.Name == "sub");
                sub.Toggle();
                Assert.Equal(CheckBoxState.Checked, sub.State);
            }
        }

        [Fact]
        public void SavedItemsComeBackCheckedAndTheFilesTabShowsTheirSizeAndCount()
        {
            using (var app = new AppSession())
            {
                // 3 × 1024 × 1024 one-byte characters make a 3 MB file; with the 1-byte b.txt the
                // size label still reads 3MB and the count is 2.
                app.Write(@"C:\data\a.txt", new string('x', 3 * 1024 * 1024));
                app.Write(@"C:\data\sub\b.txt", "b");
                Settings.current.ItemsToBackup.Add(app.TreePath(@"C:\data"));
                app.Start();
                Assert.Equal(CheckBoxState.Checked, Find(app.Form.treeViewFileBrowser.Nodes, app.TreePath(@"C:\data")).State);

                // The totals are computed before UpdateArchiveStats, which writes them to the
                // labels.
                FormMain.CurrentBackupSet.CalcTotalBackupInfo();
                app.Form.UpdateArchiveStats();
                Assert.Equal("3MB", app.Control<Label>("labelArchiveSize").Text);
                Assert.Equal("Number of files: 2", app.Control<Label>("labelNumberOfFilesAdvanced").Text);
            }
        }

        [Fact]
        public void VerifyingItemsRemovesEachMissingItemAndEverythingUnderIt()
        {
            using (var app = new AppSession())
            {
                app.Write(@"C:\data\a.txt", "a");
                // gone and gone\sub do not exist; each missing entry gives one warning and is
                // removed, leaving only C:\data.
                Settings.current.ItemsToBackup.AddRange(new[] { app.TreePath(@"C:\data"), app.TreePath(@"C:\gone"), app.TreePath(@"C:\gone\sub") });
                app.Start();
                var verify = new FormVerifyBackupItemsPaths(FormMain.CurrentBackupSet, new List<string>());
                verify.Show();
                // The window hides itself when the check ends, so this pumps messages until then.
                while (verify.Visible)
                    Application.DoEvents();

                Assert.Equal(new[] { "Warning", "Warning" }, app.Boxes);
                Assert.Equal(new[] { app.TreePath(@"C:\data") }, FormMain.CurrentBackupSet.ItemsToBackup);
            }
        }

        [Fact]
        public void ClosingTheVerifyWindowWhileItRunsAsksNothingAndRemovesNothing()
        {
            using (var app = new AppSession())
            {
                Settings.current.ItemsToBackup.AddRange(new[] { app.TreePath(@"C:\gone1"), app.TreePath(@"C:\gone2") });
                app.Start();
                var verify = new FormVerifyBackupItemsPaths(FormMain.CurrentBackupSet, new List<string>());
                // The private worker is read by reflection so the test can wait for it to finish.
                var worker = (BackgroundWorker)typeof(FormVerifyBackupItemsPaths).GetField("backgroundWorker1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(verify);
                // The check is held at its first console line, after its first item, while the
                // window is closed.
                Monitor.Enter(Console.Out);
                try
                {
                    verify.Show();
                    // The pause lets the worker start and block on the console lock before the
                    // window is closed.
                    Thread.Sleep(300);
                    typeof(FormVerifyBackupItemsPaths).GetMethod("button1_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(verify, new object[] { null, EventArgs.Empty });
                }
                finally
                {
                    Monitor.Exit(Console.Out);
                }
                // The lock is released, so the worker can finish; afterwards no question was asked
                // and both missing items remain.
                while (worker.IsBusy)
                    Application.DoEvents();

                Assert.Empty(app.Boxes);
                Assert.Equal(2, FormMain.CurrentBackupSet.ItemsToBackup.Count);
            }
        }
    }
}
