/*
 * Drives the main window through an AppSession: each test builds a session, may seed
 * Settings.current and files before Start, then works controls and private handlers and checks
 * labels, the data folder and app.Boxes, which is compared against message-box captions such as
 * "Confirm exit". Settings.current and FormMain.CurrentBackupSet are static, so the order inside a
 * test matters: settings changed before Start reach the form, while later changes need UpdateForm,
 * UpdateSettings or a fresh session. One test holds the Console.Out lock to pause a background
 * worker at a known point.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace AutomaticUSBBackup.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartMakesTheDefaultsAndClosingSavesWhatTheNextStartLoads()
        {
            // The folder outlives both sessions, so the second one is built on the same root and
            // can find the file the first one saved on close.
            using var folder = new TestFolder();
            string root = folder.Path;
            // No configuration exists yet, so Settings.current holds the defaults asserted below
            // even before Start.
            using (var app = new AppSession(root))
            {
                Assert.Equal(Settings.DataPath(), Settings.current.currentProgramPath);
                Assert.Equal(Settings.DataPath() + @"Deleted Files\", Settings.current.DirRecycle);
                Assert.Equal(256, Settings.current.RecycleSizeMB);
                Assert.Equal(BackupType.Incremental, Settings.current.backupType);

                app.Start();
                Assert.Equal("Automatic USB Backup - Free Trial 4.0", app.Form.Text);
                // The expected expiry is the trial start date plus TRIAL_LENGTH_DAYS, in the long
                // date format, so the test holds whatever the trial date and culture are.
                string expiry = Register.main.TrialDate(false).AddDays(Register.main.TRIAL_LENGTH_DAYS).ToLongDateString();
                Assert.Equal("License type: Trial - Expires on " + expiry, app.Control<Label>("labelLicense").Text);

                // The new size reaches disk only if closing copies it from the control into
                // Settings before saving; the second session checks that 100 comes back.
                app.Control<NumericUpDown>("numericUpDownRecycleSize").Value = 100;
                app.Form.Close();
                // One confirmation was asked, and the existing config file shows that the
                // session's answer let the close go ahead.
                Assert.Equal(new[] { "Confirm exit" }, app.Boxes);
                Assert.True(File.Exists(Settings.DataPath() + Settings.configName()));
            }
            using (var app = new AppSession(root))
            {
                Assert.Equal(100, Settings.current.RecycleSizeMB);
                // The log line proves that 100 came from loading the saved file rather than from
                // defaults.
                Assert.Contains("Loaded configuration file: " + Settings.DataPath() + Settings.configName(), File.ReadAllText(Settings.DataPath() + "logfile.txt"));
            }
        }

        [Fact]
        public void AnsweringNoToTheQuitQuestionKeepsTheWindowOpenAndSavesNothing()
        {
            using (var app = new AppSession())
            {
                app.Start();
                // The answer is set after Start, so only the quit question gets No.
                app.Answer = DialogResult.No;
                app.Form.Close();
                Assert.False(app.Form.IsDisposed);
                Assert.True(app.Form.Visible);
                // No file is written, so saving happens only on an accepted close.
                Assert.False(File.Exists(Settings.DataPath() + Settings.configName()));
            }
        }

        [Fact]
        public void TickingCustomColoursEnablesTheColourButtonsAndUntickingDisablesThem()
        {
            using (var app = new AppSession())
            {
                app.Start();
                var box = app.Control<CheckBox>("checkBoxUseCustomColors");
                var colours = app.Control<GroupBox>("groupBoxCommercial");
                Assert.False(colours.Enabled);
                // OnClick is protected and is invoked by reflection; like a user click it flips
                // Checked and raises Click, which setting Checked directly would not do.
                var click = typeof(CheckBox).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
                click.Invoke(box, new object[] { System.EventArgs.Empty });
                Assert.True(box.Checked && colours.Enabled && Settings.current.useCustomColors);
                click.Invoke(box, new object[] { System.EventArgs.Empty });
                // The second click returns to unchecked and disables the colour group again.
                Assert.False(box.Checked || colours.Enabled);
            }
        }

        [Fact]
        public void ClosingMarksEveryConfigurationInTheDataFolderAsLastSyncedHere()
        {
            using (var app = new AppSession())
            {
                // Another machine's configuration is written before Start, so it is in the data
                // folder when the window closes.
                var other = new Settings { lastSyncMachineName = "ANOTHER-PC" };
                string otherFile = Path.Combine(Settings.DataPath(), "config-ANOTHER-PC.xml");
                Settings.SaveConfig(otherFile, other);
                app.Start();
                app.Form.Close();

                // LoadConfig replaces Settings.current, so reading it afterwards shows what
                // closing wrote into that other file.
                Settings.LoadConfig(otherFile, false);
                Assert.Equal(System.Environment.MachineName, Settings.current.lastSyncMachineName);
            }
        }

        [Fact]
        public void AConfigurationFileSavedAndLoadedGivesBackItsSettings()
        {
            using (var app = new AppSession())
            {
                string file = Settings.DataPath() + "saved.xml";
                Settings.current.DirToBackupTo = @"F:\Elsewhere\";
                Settings.current.ItemsToBackup.Add(@"C:\data");
                Settings.SaveConfig(file, Settings.current);

                // MakeConfig resets to defaults, so the values asserted next can only come from
                // the file.
                Settings.MakeConfig();
                Settings.LoadConfig(file, false);
                Assert.Equal(@"F:\Elsewhere\", Settings.current.DirToBackupTo);
                Assert.Equal(new[] { @"C:\data" }, Settings.current.ItemsToBackup);

                // A missing file with false leaves the current settings alone; with true it falls
                // back to defaults, whose archive folder is c:\BackupUSBArchive.
                Settings.LoadConfig(Settings.DataPath() + "missing.xml", false);
                Assert.Equal(@"F:\Elsewhere\", Settings.current.DirToBackupTo);
                Settings.LoadConfig(Settings.DataPath() + "missing.xml", true);
                Assert.Equal(@"c:\BackupUSBArchive", Settings.current.DirToBackupTo);

                // An unreadable file with true also yields defaults; saving and reloading then
                // shows the file holds a valid configuration again.
                File.WriteAllText(file, "not a configuration");
                Settings.LoadConfig(file, true);
                Settings.SaveConfig(file, Settings.current);
                Settings.LoadConfig(file, false);
                Assert.Equal(@"c:\BackupUSBArchive", Settings.current.DirToBackupTo);
            }
        }

        [Fact]
        public void LoadingAConfigurationKeepsItsArchiveFolderAndRestartsARunningEstimate()
        {
            using (var app = new AppSession())
            {
                string file = Settings.DataPath() + "sync.xml";
                // A single file under C:\data, so the restarted estimate should count 1.
                app.Write(@"C:\data\a.txt", "a");
                Settings.current.ItemsToBackup.Add(app.TreePath(@"C:\data"));
                // The file is saved as a Sync set, then the current action is switched to Backup
                // so the load has something to change.
                Settings.current.actionType = ActionType.Sync;
                Settings.current.DirToBackupTo = @"F:\Elsewhere\";
                Settings.SaveConfig(file, Settings.current);
                Settings.current.actionType = ActionType.Backup;
                // Turning off the automatic run keeps Start from launching a backup.
                Settings.current.doAutoRunThisSession = false;
                app.Start();

                Settings.LoadConfig(file, false);
                app.Form.UpdateForm();
                // Loading a Sync configuration raises no message box.
                Assert.Empty(app.Boxes);
                Assert.Equal(@"F:\Elsewhere\", Settings.current.DirToBackupTo);

                // The estimate is held at its first console line until it is asked to stop, and
                // the file dialog is cancelled.
                BackgroundWorker estimate = FormMain.CurrentBackupSet.backgroundWorkerAddFiles;
                // The lock is taken on the test thread and must be released there exactly once;
                // holding records whether that is still owed.
                bool holding = Monitor.TryEnter(Console.Out);
                // The timer ticks on the UI thread while DoEvents pumps: it cancels the open file
                // dialog and releases the lock once the handler has asked the worker to stop,
                // letting it reach its end.
                var tick = new Timer { Interval = 20 };
                tick.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(open => open.Modal && open.GetType().Name != "MessageBoxForm");
                    if (dialog != null)
                        dialog.DialogResult = DialogResult.Cancel;
                    if (holding && estimate.CancellationPending)
                    {
                        holding = false;
                        Monitor.Exit(Console.Out);
                    }
                };
                try
                {
                    // The estimate runs before the click, so the handler meets a busy worker and
                    // has to cancel and restart it.
                    estimate.RunWorkerAsync();
                    tick.Start();
                    typeof(FormMain).GetMethod("buttonLoadConfig_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app.Form, new object[] { null, EventArgs.Empty });
                    // Pumping messages lets the timer tick and the worker's completion events run
                    // on this thread.
                    while (estimate.IsBusy)
                        Application.DoEvents();
                }
                finally
                {
                    // Releasing here keeps a failed test from leaving Console.Out locked for
                    // others.
                    tick.Stop();
                    if (holding)
                        Monitor.Exit(Console.Out);
                }
                Assert.Equal("Number of files: 1", app.Control<Label>("labelNumberOfFilesAdvanced").Text);
            }
        }

        [Fact]
        public void InLockedModeOnlyTheConfiguredActionComesBackAfterItRuns()
        {
            using (var app = new AppSession())
            {
                // allowUserToEnter_ADVANCED_MODE is set with Backup as the configured action
                // before Start; after Backup runs only its button should be enabled.
                Settings.current.allowUserToEnter_ADVANCED_MODE = true;
                Settings.current.actionType = ActionType.Backup;
                Settings.current.doAutoRunThisSession = false;
                Settings.current.DirToBackupTo = @"E:\Backup\";
                app.Start();
                FormMain.CurrentBackupSet.Backup();

                Assert.True(app.Control<Button>("buttonBackup").Enabled);
                Assert.False(app.Control<Button>("buttonRestore").Enabled || app.Control<Button>("buttonSynch").Enabled);
                Assert.False(app.Control<Button>("buttonLoadConfig").Enabled || app.Control<Button>("buttonSaveConfig").Enabled);
            }
        }

        [Fact]
        public void AnArchiveFolderTypedAsABareDriveInDriveToLocalModeIsTheProgramsDrive()
        {
            using (var app = new AppSession())
            {
                Settings.current.backupLocationType = BackupLocationType.BackupUSBDriveToLocal;
                app.Start();
                // A bare drive letter is typed, with the archive moving the USB drive to local
                // storage.
                app.Control<TextBox>("textBoxDestination").Text = "E:";
                // UpdateSettings is private and returns true when the form's values are accepted.
                Assert.True((bool)app.Call("UpdateSettings"));
                // The bare drive becomes the program's own drive root: if AppDrive() gives "C:",
                // the archive folder is "C:\".
                Assert.Equal(Settings.AppDrive() + "\\", Settings.current.DirToBackupTo);
            }
        }

        [Fact]
        public void EachLoggedLineReachesTheReportAndWithLoggingOnTheLogFile()
        {
            using (var app = new AppSession())
            {
                app.Start();
                string log = Settings.DataPath() + "logfile.txt";
                // With the default settings a plain line reaches both the report list and the log
                // file.
                app.Form.ThreadsafeLog("first line", false);
                Assert.EndsWith(" - first line", (string)app.Control<ListBox>("listBoxReport").Items[app.Control<ListBox>("listBoxReport").Items.Count - 1]);
                Assert.Contains("first line", File.ReadAllText(log));

                // With logEverything off, only lines flagged as errors reach the file, while every
                // line still appears in the report.
                Settings.current.logEverything = false;
                app.Form.ThreadsafeLog("plain line", false);
                app.Form.ThreadsafeLog("error line", true);
                Assert.DoesNotContain("plain line", File.ReadAllText(log));
                Assert.Contains("error line", File.ReadAllText(log));
                Assert.Contains(app.Control<ListBox>("listBoxReport").Items.Cast<string>(), line => line.EndsWith(" - plain line"));
            }
        }
    }
}
