/*
 * Main window of the USB backup tool. It copies every control value into Settings.current and
 * back, and starts backup, restore or sync jobs on one BackupSet that it shares through a static
 * field. Each run method follows the same steps: call UpdateSettings, cancel the background size
 * estimate, record the action and realtime flags, save the default config, call
 * PrepareFormForAction, then start a new thread on a BackupSet method. The form passes itself to
 * BackupSet and exposes public methods such as UpdateProgressBar, ActiveFile, ThreadsafeLog and
 * ThreadDone for progress and completion. ThreadDone returns the form to idle or, in realtime
 * mode, waits and starts the same action again. The four action radio buttons share
 * prevRadioButton so that only a real change of action prompts the user.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Experimental.IO;
using Register;

namespace AutomaticUSBBackup
{
    /// <summary>
    /// Only one instance is expected. The constructor stores itself in the static frmPointer and
    /// replaces the static BackupSet, so a second FormMain would take over both from the first.
    /// </summary>
    public class FormMain : System.Windows.Forms.Form, AutomaticUSBBackupForm
    {

        #region Variables

        /// <summary>
        /// The y coordinate in pixels of the two-tone separator line that OnPaint draws across the
        /// form. OnLoad uses _width and _height as the form's MinimumSize.
        /// </summary>
        private int _buttonBorder = 313;
        private int _width=501;
        private int _height=402;

        /// <summary>
        /// Location given to tabControlAdvanced in OnLoad. It replaces whatever position the
        /// designer resources gave the tab control.
        /// </summary>
        private int tabXOffset = 12;
        private int tabYOffset = 4;

        /// <summary>
        /// Other code can reach the current backup set through this static property without holding
        /// the form. Each FormMain constructor replaces it with a new BackupSet bound to that form.
        /// </summary>
        public static BackupSet CurrentBackupSet
        {
            get { return _currentBackupSet; }
            set { _currentBackupSet = value; } 
        }

        private static BackupSet _currentBackupSet;
        /// <summary>
        /// Message text that ThreadDone shows when hasError is not None. ThreadDone empties it
        /// again after showing it.
        /// </summary>
        public string errorMessage = string.Empty;

        /// <summary>
        /// The action now running, or Prompt when idle. tabControlAdvanced_SelectedIndexChanged
        /// uses it to keep the user on the status tab during a run. ThreadDone sets it back to
        /// Prompt unless realtime mode repeats the action.
        /// </summary>
        private ActionType _currentAction = ActionType.Prompt;

        /// <summary>
        /// stopAction sets this and PrepareFormForAction clears it. ThreadDone reads it so that a
        /// user stop never closes the program, even when the after-action is Close.
        /// </summary>
        private bool _requestingStop = false;
        public List<string> _restoreList;

        /// <summary>
        /// Backup paths returned by FileUtils.getItemsThatDoNotExistOnFilesystem in OnLoad. These
        /// paths have no tree node to tick, so UpdateSettings adds them back to the backup set
        /// every time it runs. Without that step they would be dropped from the saved list.
        /// </summary>
        public List<string> _itemsToBackupNotInTreeView;

        /// <summary>
        /// Static handle to the form, set in the constructor.
        /// </summary>
        public static FormMain frmPointer;
        /// <summary>
        /// File-count estimate that UpdateProgressBar subtracts progress from to show the number of
        /// files remaining. The run methods and UpdateArchiveStats set it.
        /// </summary>
        private int _totalFiles = 0;
        /// <summary>
        /// Whole megabytes free on the destination drive, recomputed in UpdateArchiveStats.
        /// </summary>
        private long _spaceAvailableMB = 0;
        /// <summary>
        /// True until the file browser tab has started its first size estimate. The tab handler and
        /// ThreadDone clear it, so switching tabs starts that estimate at most once.
        /// </summary>
        public bool _firstTimeCalculateSize;
        /// <summary>
        /// True while the estimate started by runBackup is still running. While it is set,
        /// UpdateProgressBar shows a calculating text instead of a remaining count.
        /// UpdateArchiveStats clears it and leaves Stop enabled for the backup.
        /// </summary>
        private bool _calculatingArchiveSize = false;

        /// <summary>
        /// True while the running action repeats in realtime mode. runSync and runBackup copy it to
        /// BackupSet._isRealtime. stopAction clears it, which ends the repeat loop in ThreadDone.
        /// </summary>
        private bool _currentRealtime = false;
        /// <summary>
        /// Outcome of the last action. ThreadDone shows a message for Error or for any other value
        /// except None, then resets it to None.
        /// </summary>
        public ErrorType hasError;

        /// <summary>
        /// Passed to FileUtils.CreateTree for the file browser. SetVersionDisplay sets it false
        /// only for the standard licence.
        /// </summary>
        private bool showUSB = false;

        /// <summary>
        /// Two tray icons. Index 0 marks a running action, and timer1 alternates it with index 1.
        /// Index 1 is left showing when the form is idle.
        /// </summary>
        private System.Drawing.Icon[] icons;

        /// <summary>
        /// When true, OnClosing skips the quit confirmation. Every Close that the program starts by
        /// itself sets this first.
        /// </summary>
        private bool skipCloseWarning;
        #endregion

        /// <summary>
        /// Last accepted action radio button. The four action CheckedChanged handlers compare
        /// against it, so only a change to a different action shows a prompt. Declining a prompt
        /// puts the check back on the handler's own button.
        /// </summary>
        RadioButton prevRadioButton = null;


        #region Windows Forms Designer generated members

        private System.ComponentModel.IContainer components;
        private TabControl tabControlAdvanced;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TabPage tabPage3;
        public Button buttonStop;
        private Button button4;
        private Button button5;
        private Label label3;
        public ProgressBar progressBarFiles;
        private Button buttonQuit;
        private CheckBox checkBoxAdvanced;
        private Button buttonBackup;
        private Label labelAdvNumberOfFiles;
        private Button buttonRestore;
        private PictureBox pictureBox1;
        private TabPage tabPage4;
        private Button buttonSaveConfig;
        private Button buttonLoadConfig;
        private GroupBox groupBoxSettings;
        private Label label17;
        private Label label13;
        private Label label19;
        private Label label18;
        private TextBox textBoxRecycleDir;
        private Button buttonRecycleChangeDir;
        private TabPage tabPage5;
        public Label labelStatusAdvanced;
        private CheckBox checkBoxDisableAutoplay;
        private ListBox listBoxReport;
        private CheckBox checkBoxEnableLogging;
        private Label label24;
        private CheckBox checkBoxDisableRestore;
        private NumericUpDown numericUpDownRecycleSize;
        private Label labelArchiveSize;
        private Label labelFreeSpace;
        private Label labelSoftwareName;
        private LinkLabel linkLabel1;
        private LinkLabel linkLabel2;
        private Label label4;
        private Label label22;
        private Label label21;
        public ThreeStateTreeView treeViewFileBrowser;
        private Button buttonSynch;
        private Label labelNumberOfFilesAdvanced;
        private CheckBox checkBoxDisableSyncWarning;
        private Button buttonDeletedBrowse;
        private CheckBox checkBoxRestoreWarning;
        private TabPage tabPage6;
        public ThreeStateTreeView threeStateTreeViewArchiveBrowser;
        private Button buttonRestoreSelected;
        private Button buttonChangeBackupDir;
        private TextBox textBoxDestination;
        private Label label1;
        private Button buttonExploreArchive;
        private Button buttonOnlineSupport;
        private Button buttonCheckForUpdates;
        private Label labelFilesCopiedAdv;
        private Label labelFilesRemainingAdv;
        private TabPage tabPage7;
        private GroupBox groupBoxTypeOfBackup;
        private RadioButton radioButtonNeverOverwrite;
        private RadioButton radioButtonMirror;
        private RadioButton radioButtonFreshArchive;
        private RadioButton radioButtonOverwriteAll;
        private GroupBox groupBoxCompleteAction;
        private RadioButton radioButtonDoNothing;
        private RadioButton radioButtonPromptComplete;
        private RadioButton radioButtonCloseProgram;
        private GroupBox groupBox3;
        private NumericUpDown numericUpDownDelayTime;
        private Label label20;
        private RadioButton radioButtonSyncAuto;
        private RadioButton radioButtonPrompt;
        private RadioButton radioButtonRestore;
        private RadioButton radioButtonBackup;
        private CheckBox checkBoxDelayOperation;
        private GroupBox groupBox1;
        private RadioButton radioButtonBackupUSBDriveToLocal;
        private RadioButton radioButtonBackupLocalFilesToUSB;
        private RadioButton radioButtonTimeStamped;
        private GroupBox groupBoxCommercial;
        private CheckBox checkBoxBorder;
        private Panel panelBackgroundColor;
        private Panel panelTextColor;
        private Button buttonBackgroundColor;
        private Button buttonTextColor;
        private CheckBox checkBoxUseCustomColors;
        private CheckBox checkBoxHiddenMode;
        private CheckBox checkBoxcheckIfItemToBackupDoesNotExist;
        private CheckBox checkBoxUseZip;
        private TextBox textBoxPassword;
        private CheckBox checkBoxDisableAdvancedMode;
        private CheckBox checkBoxDoDeleteDuringBackup;
        private CheckBox checkBoxDispalySystemFiles;
        public CheckBox cbPromptWhenDeleteFilesDir;
        private Label labelCurrentSafetyPrecautionFile;
        private CheckBox checkBoxDisplayNetwork;
        private Button btnRegister;
        private ImageList imageList1;
        private PictureBox pictureBox2;
        private Label labelLicense;
        private Label label2;
        private Panel panelMain;
        private Panel panel3;
        public ProgressBar progressBarFilesAuto;
        private Panel panel2;
        private Label labelStatus;
        private PictureBox pictureBoxStatus;
        private Panel panel1;
        private Label label7;
        private Label label6;
        private Label label5;
        private Label labelCurrentFile;
        private Label labelFilesCopied;
        private Label labelFilesRemaining;
        private Label labelErrorOccurred;
        private Label label9;
        private LinkLabel linkLabel3;
        private RadioButton radioButtonIncremental;
        private CheckBox checkBoxDisableDiskInsert;
        private CheckBox checkBoxDisableDeletedProtection;
        private NotifyIcon notifyIcon1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem toolStripMenuItemStandard;
        private ToolStripMenuItem toolStripMenuItemAdvanced;
        private ToolStripMenuItem toolStripMenuItemQuit;
        private System.Windows.Forms.Timer timer1;
        private CheckBox checkBoxRealtime;
        private PictureBox pictureBoxRealtime;
        private Label labelRealtime;
        private TextBox labelCurrentFile2;
        private TextBox labelCurrentSafetyPrecautionFileName;
        private System.Windows.Forms.Timer unplugTimer;
        #endregion

        /// <summary>
        /// Wires the tree and radio events, chooses the standard or advanced view, rebases the
        /// destination onto the drive the program runs from and creates the BackupSet. The controls
        /// are filled later, by UpdateForm called from frmMain_Load.
        /// </summary>
        public FormMain()
        {
            InitializeComponent();
            skipCloseWarning = false;

            // timer1_Tick compares the tray icon with these entries by reference, so the same two
            // Icon objects must be kept for the life of the form.
            icons = new Icon[2];
            icons[0] = Properties.Resources.tray_1;
            icons[1] = Properties.Resources.tray_3;
           
            // BeforeExpand fills folder nodes lazily. NodeMouseClick restarts the size estimate
            // after a tick changes.
            treeViewFileBrowser.BeforeExpand += new TreeViewCancelEventHandler(this.treeViewFileBrowser_BeforeExpand);
            treeViewFileBrowser.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.treeViewFileBrowser_NodeMouseClick);

            threeStateTreeViewArchiveBrowser.BeforeExpand += new TreeViewCancelEventHandler(this.treeViewArchiveFileBrowser_BeforeExpand);
            // Both trees share one click handler, and both register their expand handlers here
            // rather than in the designer.
            threeStateTreeViewArchiveBrowser.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.treeViewFileBrowser_NodeMouseClick);         

            radioButtonBackupLocalFilesToUSB.Click += new EventHandler(this.radioButtonBackupLocalFilesToUSB_Click);
            // Both location buttons use the same Click handler. It asks for confirmation and swaps
            // the checks back if the user declines.
            radioButtonBackupUSBDriveToLocal.Click += new EventHandler(this.radioButtonBackupLocalFilesToUSB_Click);

            
            checkBoxDisableAdvancedMode.Click += new EventHandler(checkBoxDisableAdvancedMode_Click);

            // When allowUserToEnter_ADVANCED_MODE is true the Advanced checkbox is hidden, so the
            // user cannot switch views.
            checkBoxAdvanced.Visible = !Settings.current.allowUserToEnter_ADVANCED_MODE;

            // The advanced view hides the wizard panel and uses the second background image. The
            // standard view shows panelMain on the first image.
            if (Settings.current.currentlyShowingAdvancedOptions)
            {
                panelMain.Visible = false;
                this.BackgroundImage = AutomaticUSBBackup.Properties.Resources.wizard_bg2;
            }
            else
            {
                panelMain.Visible = true; 
                this.BackgroundImage = AutomaticUSBBackup.Properties.Resources.wizard_bg;
            }
            
           
            pictureBoxStatus.Image = AutomaticUSBBackup.Properties.Resources.status_idle;
            labelStatus.Text = AutomaticUSBBackup.Properties.Resources.Idle;

            SetVersionDisplay();

            Settings.listBoxReport = listBoxReport;
            frmPointer = this;
            _firstTimeCalculateSize = true;

            // The first two characters of AppDrive(), such as "F:" for a path starting "F:\".
            // ActiveFile and other code compare drive letters against this value.
            Settings.current.currentUSBDrivePath = Settings.AppDrive().Substring(0, 2);

            // In drive-to-local mode the saved destination keeps everything after its first three
            // characters and gets AppDrive() in front. This is the same rewrite UpdateSettings
            // applies to typed paths.
            if (Settings.current.backupLocationType == BackupLocationType.BackupUSBDriveToLocal)
            {
                Settings.current.DirToBackupTo = Settings.AppDrive() + Settings.current.DirToBackupTo.Substring(3);
            }

            // When the program drive's letter is not C, the first character of the destination is
            // also set to that letter. For example, "C:\Archive\" becomes "G:\Archive\" when the
            // program runs from G:.
            if (Settings.current.backupLocationType == BackupLocationType.BackupUSBDriveToLocal && Settings.current.currentUSBDrivePath[0] != 'C')
            {
                Settings.current.DirToBackupTo = Settings.current.currentUSBDrivePath.Substring(0, 1) + Settings.current.DirToBackupTo.Substring(1);
            }

            // A new BackupSet bound to this form replaces any earlier static one. It starts from
            // the saved backup item list.
            _currentBackupSet = new BackupSet(this);
            _currentBackupSet.ItemsToBackup = Settings.current.ItemsToBackup;
            _spaceAvailableMB = 0;

            checkBoxAdvanced.Checked = Settings.current.currentlyShowingAdvancedOptions;
            tabControlAdvanced.Visible = Settings.current.currentlyShowingAdvancedOptions;

            // Locked mode forces the standard panel, disables the config buttons and hides the
            // settings box. Only the button for the configured action is enabled. With a Prompt
            // action, none of the three action buttons is enabled.
            if(Settings.current.allowUserToEnter_ADVANCED_MODE)
            {
                tabControlAdvanced.Visible = false;
                panelMain.Visible = true;
                this.BackgroundImage = AutomaticUSBBackup.Properties.Resources.wizard_bg;

                buttonBackup.Enabled = false;
                buttonSynch.Enabled = false;
                buttonRestore.Enabled = false;
                buttonSaveConfig.Enabled = false;
                buttonLoadConfig.Enabled = false;
                groupBoxSettings.Visible = false;
                switch (Settings.current.actionType)
                {
                    case (ActionType.Backup):
                        buttonBackup.Enabled = true;
                        break;
                    case (ActionType.Restore):
                        buttonRestore.Enabled = true;
                        break;
                    case (ActionType.Sync):
                        buttonSynch.Enabled = true;
                        break;
                }
            }

           
           

            tabControlAdvanced.SelectedIndexChanged += new System.EventHandler(tabControlAdvanced_SelectedIndexChanged); 
        }

        /// <summary>
        /// base.OnLoad raises the Load event, so everything before it runs before frmMain_Load. The
        /// missing-items list therefore exists before UpdateForm and before any autorun action
        /// starts.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {            
            _itemsToBackupNotInTreeView = FileUtils.getItemsThatDoNotExistOnFilesystem(Settings.current.ItemsToBackup);
            tabControlAdvanced.Location = new Point(tabXOffset, tabYOffset);
            tabControlAdvanced.BringToFront();

            this.MinimumSize = new Size(_width, _height);

            // Applies the saved autoplay preference each time the form loads.
            FileUtils.SetAutoplay(Settings.current.disableAutoplayThisDrive);
            base.OnLoad(e);
        }
        /// <summary>
        /// A click on the lock checkbox always asks for confirmation. Yes stores the lock in
        /// Settings at once. No unchecks the box again.
        /// </summary>
        private void checkBoxDisableAdvancedMode_Click(object sender, EventArgs e)
        {
            DialogResult result;
            result = MessageBox.Show(AutomaticUSBBackup.Properties.Resources.DisablingAdvancedModeMessage,
                                     AutomaticUSBBackup.Properties.Resources.Warning, MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes)
            {
                Settings.current.allowUserToEnter_ADVANCED_MODE = true;
            }
            else
            {
                checkBoxDisableAdvancedMode.Checked = false;
            }
        }
        /// <summary>
        /// By Controls.Add order, index 1 is the file browser, 2 the archive browser, 3 the action
        /// options and 4 the settings tab. These four are blocked while an action runs. The log and
        /// about tabs stay reachable. The first visit to index 1 verifies the backup items and
        /// starts the size estimate in the background.
        /// </summary>
        private void tabControlAdvanced_SelectedIndexChanged(Object sender, EventArgs e)
        {
            if (_currentAction != ActionType.Prompt)
            {
                if (tabControlAdvanced.SelectedIndex == 1 || tabControlAdvanced.SelectedIndex == 2 
                    || tabControlAdvanced.SelectedIndex == 3  || tabControlAdvanced.SelectedIndex == 4) 
                {
                    // Setting SelectedIndex raises this handler again with index 0, and that call
                    // passes the checks. The message therefore appears only once.
                    tabControlAdvanced.SelectedIndex = 0;
                    MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.PleaseStopActionBefore,
                                                  BackupSet.GetActionName(_currentAction)));
                    return;
                }
            }  
            if (tabControlAdvanced.SelectedIndex == 1 && _firstTimeCalculateSize)
            {
                // This may show the verify form and save settings before the first estimate
                // starts.
                VerifyItemsToBackupExist();
                _firstTimeCalculateSize = false;
                
                // Stop is enabled so the user can cancel the estimate. UpdateArchiveStats disables
                // Stop again when the estimate is not part of a backup run.
                buttonStop.Enabled = true;               
                labelArchiveSize.Text = AutomaticUSBBackup.Properties.Resources.Calculating;
                labelNumberOfFilesAdvanced.Text = AutomaticUSBBackup.Properties.Resources.Calculating;
                
                _currentBackupSet.backgroundWorkerAddFiles.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Draws a grey line at y = _buttonBorder and a near-white line one pixel below it, both
        /// across the full form width. Each pen is disposed straight after use.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int y = _buttonBorder;
            Pen pen = new Pen(Color.FromArgb(167, 166, 170));
            e.Graphics.DrawLine(pen, new Point(0, y), new Point(this.Width, y));
            pen.Dispose();
            pen = new Pen(Color.FromArgb(254, 254, 254));
            e.Graphics.DrawLine(pen, new Point(0, y + 1), new Point(this.Width, y + 1));
            pen.Dispose();
        }

        /// <summary>
        /// Rebuilds both trees and pushes every Settings.current value into the controls. It is the
        /// reverse of UpdateSettings, so a setting added here also needs a line there, or the next
        /// save will write back the control's old value.
        /// </summary>
        public void UpdateForm()
        {
            this.Cursor = Cursors.Default;

            // The trees are created afresh, which loses their ticks.
            // CheckmarkItemsToBackupInTreeView below ticks them again from ItemsToBackup.
            FileUtils.CreateTree(treeViewFileBrowser, true, showUSB);
            FileUtils.CreateTree(threeStateTreeViewArchiveBrowser, false);
            if (Settings.current.backupLocationType == BackupLocationType.BackupUSBDriveToLocal)
            {
                treeViewFileBrowser.Nodes[0].Expand();
            }
            threeStateTreeViewArchiveBrowser.Nodes[0].Expand();

            FileUtils.CheckmarkItemsToBackupInTreeView(treeViewFileBrowser, Settings.current.ItemsToBackup);

            numericUpDownRecycleSize.Value = Settings.current.RecycleSizeMB;
            numericUpDownDelayTime.Value = Settings.current.secondsBeforeStart;
            textBoxRecycleDir.Text = Settings.current.DirRecycle;          
            textBoxDestination.Text = Settings.current.DirToBackupTo;
            // The stored password stays encrypted in Settings. The box shows the decrypted text,
            // and UpdateSettings encrypts it again.
            textBoxPassword.Text = FileUtils.Decrypt(Settings.current.password);
            checkBoxUseZip.Checked = Settings.current.compressArchive;          
            checkBoxDisableRestore.Checked = Settings.current.disableRestore;
           
            checkBoxAdvanced.Checked = Settings.current.currentlyShowingAdvancedOptions;
            checkBoxDelayOperation.Checked = Settings.current.doStartupWarning;
            checkBoxEnableLogging.Checked = Settings.current.logErrors;
            checkBoxDisableSyncWarning.Checked = Settings.current.SyncFileTimeWarning;
            checkBoxDoDeleteDuringBackup.Checked = Settings.current.allowDeletes;
            checkBoxRestoreWarning.Checked = Settings.current.warnRestore;
            checkBoxHiddenMode.Checked = Settings.current.hiddenMode;
            checkBoxcheckIfItemToBackupDoesNotExist.Checked = Settings.current.checkIfItemToBackupDoesNotExist;
            checkBoxDisableAdvancedMode.Checked = Settings.current.allowUserToEnter_ADVANCED_MODE;
            checkBoxDispalySystemFiles.Checked = Settings.current.displaySystemFiles;
            cbPromptWhenDeleteFilesDir.Checked = Settings.current.promptWhenDeleteFilesDirTooSmall;
            checkBoxDisplayNetwork.Checked = Settings.current.displayNetwork;
            checkBoxDisableDiskInsert.Checked = Settings.current.disableRunOnInsert;
            checkBoxDisableDeletedProtection.Checked = Settings.current.disableDeletedFileProtection;
            labelCurrentSafetyPrecautionFile.Visible = !(Settings.current.disableDeletedFileProtection);
            checkBoxDisableAutoplay.Checked = Settings.current.disableAutoplayThisDrive;
            
            // Resets the progress bars and refreshes the size and free-space labels from the set's
            // current estimate before the counters are cleared.
            UpdateArchiveStats();           
            labelFilesCopied.Text = "";
            labelFilesRemaining.Text = "";
            labelCurrentFile.Text = "";
            labelFilesCopiedAdv.Text = AutomaticUSBBackup.Properties.Resources.FilesCopied;
            labelFilesRemainingAdv.Text = AutomaticUSBBackup.Properties.Resources.FilesRemaining;

            checkBoxUseCustomColors.Checked = Settings.current.useCustomColors;
            // Colours are stored as HTML colour strings. ColorTranslator reads them here, and
            // UpdateSettings writes them back with ToHtml.
            panelTextColor.BackColor = System.Drawing.ColorTranslator.FromHtml(Settings.current.textColor);
            panelBackgroundColor.BackColor = System.Drawing.ColorTranslator.FromHtml(Settings.current.backgroundColor);
            checkBoxBorder.Checked = Settings.current.useBorder;

            // Custom colours restyle the three counter labels with the stored colours and an
            // optional single border. Otherwise the labels fall back to black on white with a 3D
            // border.
            if (Settings.current.useCustomColors)
            {
                BorderStyle border;
                if (Settings.current.useBorder)
                {
                    border = BorderStyle.FixedSingle;
                }
                else
                {
                    border = BorderStyle.None;
                }
                labelCurrentFile.BackColor = System.Drawing.ColorTranslator.FromHtml(Settings.current.backgroundColor);
                labelCurrentFile.BorderStyle = border;
                labelCurrentFile.ForeColor = System.Drawing.ColorTranslator.FromHtml(Settings.current.textColor);
                   
                labelFilesRemaining.BackColor = System.Drawing.ColorTranslator.FromHtml(Settings.current.backgroundColor);
                labelFilesRemaining.BorderStyle = border;
                labelFilesRemaining.ForeColor = System.Drawing.ColorTranslator.FromHtml(Settings.current.textColor);
                
                labelFilesCopied.BackColor = System.Drawing.ColorTranslator.FromHtml(Settings.current.backgroundColor);
                labelFilesCopied.BorderStyle = border;
                labelFilesCopied.ForeColor = System.Drawing.ColorTranslator.FromHtml(Settings.current.textColor);
            }
            else
            {               
                labelFilesRemaining.BackColor = Color.White;
                labelFilesRemaining.BorderStyle = BorderStyle.Fixed3D;
                labelFilesRemaining.ForeColor = Color.Black;

                labelFilesCopied.BackColor = Color.White;
                labelFilesCopied.BorderStyle = BorderStyle.Fixed3D;
                labelFilesCopied.ForeColor = Color.Black;

                labelCurrentFile.BackColor = Color.White;
                labelCurrentFile.BorderStyle = BorderStyle.Fixed3D;
                labelCurrentFile.ForeColor = Color.Black;
            }

            // Only one type button can stay checked in the group. If the stored type matches no
            // case, the designer default, Incremental, remains.
            switch (Settings.current.backupType)
            {
                case BackupType.Complete:
                    radioButtonOverwriteAll.Checked = true;
                    break;
                case BackupType.Mirror:
                    radioButtonMirror.Checked = true;
                    break;
                case BackupType.OnlyNew:
                    radioButtonNeverOverwrite.Checked = true;
                    break;
                case BackupType.TimeStamped:
                    radioButtonTimeStamped.Checked = true;
                    break;
                case BackupType.FromScratch:
                    radioButtonFreshArchive.Checked = true;
                    break;
                case BackupType.Incremental:
                    radioButtonIncremental.Checked = true;
                    break;
            }


            // Setting these Checked values raises the action radio button handlers.
            // prevRadioButton keeps them from prompting when the value matches the last accepted
            // action, so it is set to the stored action first: a stored action is already accepted.
            switch (Settings.current.actionType)
            {
                case ActionType.Prompt:
                    prevRadioButton = radioButtonPrompt;
                    radioButtonPrompt.Checked = true;
                    break;
                case ActionType.Backup:
                    prevRadioButton = radioButtonBackup;
                    radioButtonBackup.Checked = true;
                    break;
                case ActionType.Restore:
                    prevRadioButton = radioButtonRestore;
                    radioButtonRestore.Checked = true;
                    break;
                case ActionType.Sync:
                    prevRadioButton = radioButtonSyncAuto;
                    radioButtonSyncAuto.Checked = true;
                    break;
            }

            // Changing these checks can run radioButtonBackupUSBDriveToLocal_CheckedChanged. With
            // Backup selected and drive-to-local checked, that handler replaces Mirror, Never
            // overwrite or Fresh archive with Incremental.
            switch (Settings.current.backupLocationType)
            {
                case BackupLocationType.BackupLocalToUSBDrive:
                    radioButtonBackupLocalFilesToUSB.Checked = true;
                    break;
                case BackupLocationType.BackupUSBDriveToLocal:
                    radioButtonBackupUSBDriveToLocal.Checked = true;
                    break;
            }

            // Realtime is cleared first and the completion group re-enabled, so only a Realtime
            // after-action ticks the box and disables that group. Ticking the box also runs
            // checkBoxRealtime_CheckedChanged, which disables TimeStamped.
            checkBoxRealtime.Checked = false;
            groupBoxCompleteAction.Enabled = true;

            switch (Settings.current.afterActionType)
            {
                case AfterActionType.Close:
                    radioButtonCloseProgram.Checked = true;
                    break;
                case AfterActionType.Prompt:
                    radioButtonPromptComplete.Checked = true;
                    break;
                case AfterActionType.Nothing:
                    radioButtonDoNothing.Checked = true;
                    break;
                case AfterActionType.Realtime:
                    checkBoxRealtime.Checked = true;
                    groupBoxCompleteAction.Enabled = false;
                    break;
            }


        }
        /// <summary>
        /// Copies every control back into Settings.current and rebuilds the set's item lists from
        /// both trees. It returns false, after a message, only when the destination is the C: root.
        /// Callers treat false as "do nothing". DirRecycle and DirToBackupTo are already
        /// overwritten when false is returned.
        /// </summary>
        private bool UpdateSettings()
        {

            // The stored recycle path always ends with the backslash added here.
            Settings.current.DirRecycle = FileUtils.StripLastSlash(textBoxRecycleDir.Text) + "\\";
            if (Settings.current.backupLocationType == BackupLocationType.BackupUSBDriveToLocal)
            {
                // In drive-to-local mode the first three characters of the typed path are replaced
                // by AppDrive(). For example, "E:\\Archive" becomes AppDrive() + "Archive\\". Text
                // of three characters or fewer, such as "E:", gives the drive root.
                Settings.current.DirToBackupTo = FileUtils.StripLastSlash(Settings.AppDrive() + textBoxDestination.Text.Substring(Math.Min(3, textBoxDestination.Text.Length))) + "\\";
            }
            else
            {
                Settings.current.DirToBackupTo = FileUtils.StripLastSlash(textBoxDestination.Text) + "\\";
            }

            // The comparison ignores case, so "C:\" and "c:\" are both refused while "C:\Backup\"
            // passes.
            if (Settings.current.DirToBackupTo.ToLower() == "c:\\")
            {
                MessageBox.Show(AutomaticUSBBackup.Properties.Resources.AchivePathAvailabe);
                return false;
            }

           
            // Only the encrypted form of the typed password is kept in Settings.
            Settings.current.password = FileUtils.Encrypt(textBoxPassword.Text);

            // The tick state of both trees goes into the backup set. The loop below adds back
            // items that have no node in the tree.
            _currentBackupSet.AddItemsToBackupFromTreeView(treeViewFileBrowser);
            _currentBackupSet.AddItemsToBackupFromTreeViewRestore(threeStateTreeViewArchiveBrowser);

            foreach (String itemNotInTreeView in _itemsToBackupNotInTreeView)
            {
                _currentBackupSet.AddItem(itemNotInTreeView);
            }

            // On a FormatException both values fall back to the Settings defaults together, even
            // if only one was bad.
            try
            {
                Settings.current.RecycleSizeMB = Convert.ToInt32(numericUpDownRecycleSize.Value);
                Settings.current.secondsBeforeStart = Convert.ToInt32(numericUpDownDelayTime.Value);

            }
            catch (FormatException)
            {
                Settings.current.RecycleSizeMB = Settings._DEFAULT_RECYCLE_SIZE_MB;
                Settings.current.secondsBeforeStart = Settings._DEFAULT_SECONDS_BEFORE_START;
            }

            // The preview panels hold the chosen colours. ToHtml stores them as text for
            // UpdateForm to read back.
            Settings.current.useCustomColors = checkBoxUseCustomColors.Checked;
            Settings.current.textColor = System.Drawing.ColorTranslator.ToHtml(panelTextColor.BackColor);
            Settings.current.backgroundColor = System.Drawing.ColorTranslator.ToHtml(panelBackgroundColor.BackColor);
            Settings.current.useBorder = checkBoxBorder.Checked;
            Settings.current.compressArchive = checkBoxUseZip.Checked;
            Settings.current.disableRestore = checkBoxDisableRestore.Checked;

            Settings.current.currentlyShowingAdvancedOptions = checkBoxAdvanced.Checked;
            Settings.current.doStartupWarning = checkBoxDelayOperation.Checked;

            Settings.current.SyncFileTimeWarning = checkBoxDisableSyncWarning.Checked;
            Settings.current.allowDeletes = checkBoxDoDeleteDuringBackup.Checked;
            Settings.current.logErrors = checkBoxEnableLogging.Checked;
            Settings.current.warnRestore = checkBoxRestoreWarning.Checked;
            Settings.current.hiddenMode = checkBoxHiddenMode.Checked;
            Settings.current.checkIfItemToBackupDoesNotExist = checkBoxcheckIfItemToBackupDoesNotExist.Checked;
            Settings.current.allowUserToEnter_ADVANCED_MODE = checkBoxDisableAdvancedMode.Checked;
            Settings.current.displaySystemFiles = checkBoxDispalySystemFiles.Checked;
            Settings.current.promptWhenDeleteFilesDirTooSmall = cbPromptWhenDeleteFilesDir.Checked;
            Settings.current.displayNetwork = checkBoxDisplayNetwork.Checked;
            Settings.current.disableRunOnInsert = checkBoxDisableDiskInsert.Checked;
            Settings.current.disableDeletedFileProtection  = checkBoxDisableDeletedProtection.Checked;
            Settings.current.disableAutoplayThisDrive = checkBoxDisableAutoplay.Checked;

            // Each radio group is read in priority order. If no button in a group is checked, the
            // stored value for that group is left as it was.
            if (radioButtonNeverOverwrite.Checked == true)
            {
                Settings.current.backupType = BackupType.OnlyNew;
            }
            else if (radioButtonIncremental.Checked == true)
            {
                Settings.current.backupType = BackupType.Incremental;
            }
            else if (radioButtonOverwriteAll.Checked == true)
            {
                Settings.current.backupType = BackupType.Complete;
            }
            else if (radioButtonFreshArchive.Checked == true)
            {
                Settings.current.backupType = BackupType.FromScratch;
            }
            else if (radioButtonTimeStamped.Checked == true)
            {
                Settings.current.backupType = BackupType.TimeStamped;
            }
            else if (radioButtonMirror.Checked == true)
            {
                Settings.current.backupType = BackupType.Mirror;
            }

            if (radioButtonBackup.Checked == true)
            {
                Settings.current.actionType = ActionType.Backup;
            }
            else if (radioButtonRestore.Checked == true)
            {
                Settings.current.actionType = ActionType.Restore;
            }
            else if (radioButtonPrompt.Checked == true)
            {
                Settings.current.actionType = ActionType.Prompt;
            }
            else if (radioButtonSyncAuto.Checked == true)
            {
                Settings.current.actionType = ActionType.Sync;
            }

            if (radioButtonBackupLocalFilesToUSB.Checked == true)
            {
                Settings.current.backupLocationType = BackupLocationType.BackupLocalToUSBDrive;
            }
            else if (radioButtonBackupUSBDriveToLocal.Checked == true)
            {
                Settings.current.backupLocationType = BackupLocationType.BackupUSBDriveToLocal;
            }

            // Realtime takes priority over the completion buttons, which are disabled while the
            // box is ticked.
            if (checkBoxRealtime.Checked == true)
            {
                Settings.current.afterActionType = AfterActionType.Realtime;
            }
            else if (radioButtonPromptComplete.Checked == true)
            {
                Settings.current.afterActionType = AfterActionType.Prompt;
            }
            else if (radioButtonCloseProgram.Checked == true)
            {
                Settings.current.afterActionType = AfterActionType.Close;
            }
            else if (radioButtonDoNothing.Checked == true)
            {
                Settings.current.afterActionType = AfterActionType.Nothing;
            }

            return true;
        }

		
        /// <summary>
        /// Refreshes the progress bar limits and the size, file count and free space labels from
        /// the set's estimate. It runs from UpdateForm and after estimates.
        /// </summary>
        public void UpdateArchiveStats()
        {
			_totalFiles = Convert.ToInt32( _currentBackupSet.NumberOfFilesEstimate );
            // When runBackup started this estimate, the flag is cleared and Stop stays enabled for
            // the backup that follows. Any other estimate came from a tree click or a tab switch,
            // so Stop goes back to disabled.
            if (_calculatingArchiveSize)
            {
                _calculatingArchiveSize = false; //prevent it from recalculating the same data
                
            }
            else
            {
                buttonStop.Enabled = false;
                
            }
            // Both bars restart at zero, with Maximum equal to the estimated file count.
            progressBarFiles.Value = 0;
            progressBarFilesAuto.Value = 0;
            progressBarFilesAuto.Maximum = Convert.ToInt32(_currentBackupSet.NumberOfFilesEstimate);
            progressBarFiles.Maximum = Convert.ToInt32(_currentBackupSet.NumberOfFilesEstimate);
            progressBarFiles.Minimum = 0;
            progressBarFilesAuto.Minimum = 0;
            

            ulong FreeBytesAvailable = 0;
            ulong TotalNumberOfBytes = 0;
            ulong TotalNumberOfFreeBytes = 0;
            // GetDiskFreeSpaceEx is given the drive root, which is the first three characters of
            // the destination, such as "E:\".
            Win32.GetDiskFreeSpaceEx(Settings.current.DirToBackupTo.Substring(0,3), out TotalNumberOfBytes, out TotalNumberOfFreeBytes, out FreeBytesAvailable);

            // Integer division by 1048576 (1024 × 1024) gives whole megabytes rounded down. For
            // example, 5,000,000,000 free bytes give 4768 MB.
            _spaceAvailableMB = (long)(FreeBytesAvailable / 1048576);

            labelArchiveSize.Text = Convert.ToString(_currentBackupSet.SizeEstimateMB) + "MB";
            labelNumberOfFilesAdvanced.Text = AutomaticUSBBackup.Properties.Resources.OfFiles + Convert.ToString(_currentBackupSet.NumberOfFilesEstimate);
           
            // Free space minus the estimated archive size. With 4768 MB free and a 5000 MB
            // estimate, the label reads "-232MB" in red.
            long difference =  _spaceAvailableMB - _currentBackupSet.SizeEstimateMB;
            labelFreeSpace.Text =Convert.ToString(difference) + "MB";
            if (difference < 0)
            {
                labelFreeSpace.ForeColor = Color.Red;
            }
            else
            {
                labelFreeSpace.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Does nothing in locked mode, where the checkbox is hidden. Otherwise it switches between
        /// the tab view and the wizard panel and stores the choice in Settings at once.
        /// </summary>
        private void checkBoxAdvanced_CheckedChanged(object sender, EventArgs e)
        {
            if (!Settings.current.allowUserToEnter_ADVANCED_MODE)
            {
                tabControlAdvanced.Visible = checkBoxAdvanced.Checked;
                groupBoxSettings.Visible = checkBoxAdvanced.Checked;

                Settings.current.currentlyShowingAdvancedOptions = checkBoxAdvanced.Checked;
                

                if (checkBoxAdvanced.Checked)
                {
                    panelMain.Visible = false;
                    this.BackgroundImage = AutomaticUSBBackup.Properties.Resources.wizard_bg2;
                }
                else
                {
                    panelMain.Visible = true; 
                    this.BackgroundImage = AutomaticUSBBackup.Properties.Resources.wizard_bg;
                }
                this.Refresh();
            }
        }

        /// <summary>
        /// Quitting through this button skips the confirmation dialog. OnClosing still validates
        /// and saves the settings.
        /// </summary>
        private void buttonQuit_Click(object sender, EventArgs e)
        {
            skipCloseWarning = true;
            Close();
        }

        /// <summary>
        /// Fills the controls, then, in an autorun session, shows or hides the window and starts
        /// the configured action at once. A Prompt action starts nothing and leaves the form
        /// waiting.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            
            this.UpdateForm();
        
            if (Settings.current.doAutoRunThisSession)
            {

                // Hidden mode removes the window, its taskbar entry and the tray icon, and sets
                // Opacity to 0.
                if (Settings.current.hiddenThisSession)
                {
                    this.Hide();
                    Visible = false;
                    Opacity = 0;
                    this.ShowInTaskbar = false;
                    notifyIcon1.Visible = false;
                }
                else
                {
                    this.WindowState = FormWindowState.Normal;
                    this.Show();
                    // Setting TopMost to true and back to false brings the window to the front
                    // once without keeping it on top.
                    TopMost = true;
                    TopMost = false;
                }

                // Lets the window paint before the action's setup work runs on this thread.
                Application.DoEvents();

                if (Settings.current.actionType == ActionType.Backup)
                {
                    this.runBackup();
                }
                else if (Settings.current.actionType == ActionType.Restore)
                {
                    this.runRestore();
                }
                else if (Settings.current.actionType == ActionType.Sync)
                {
                    this.runSync();
                }

            }

       

        }
      
        /// <summary>
        /// Runs only when the setting is on. It empties the missing list and shows
        /// FormVerifyBackupItemsPaths without a modal call, then pumps messages until that form is
        /// no longer visible. The caller therefore waits as it would for a dialog.
        /// </summary>
        public void VerifyItemsToBackupExist()
        {
            if (Settings.current.checkIfItemToBackupDoesNotExist)
            {
                Console.WriteLine(AutomaticUSBBackup.Properties.Resources.VerifyingBackupItemsExist);
                _itemsToBackupNotInTreeView.Clear();
                FormVerifyBackupItemsPaths form = new FormVerifyBackupItemsPaths(_currentBackupSet, _itemsToBackupNotInTreeView);
                form.Show();

                while (form.Visible)
                {
                    Application.DoEvents();
                }
                
                // The form has filled _itemsToBackupNotInTreeView with the paths the user chose to
                // keep; UpdateSettings adds them back, so the settings saved here still hold them.
                RemoveTreeNode(this.treeViewFileBrowser.Nodes);

                // Settings are written to disk only if the destination passes the C: root check in
                // UpdateSettings.
                if (UpdateSettings())
                {
                    Settings.SaveDefaultConfig();
                }
            }

        }

        /// <summary>
        /// Removes every node whose Name plus a trailing backslash appears in
        /// _itemsToBackupNotInTreeView; node "D:\Old" matches the entry "D:\Old\". Matches are
        /// collected first and removed after the loop, because removing from childrenNodes during
        /// the foreach would invalidate the enumerator. Children are searched only under a node
        /// that matched.
        /// </summary>
        private void RemoveTreeNode(TreeNodeCollection childrenNodes)
        {
            List<TreeNode> nodesToRemove = new List<TreeNode>();

            foreach (TreeNode node in childrenNodes)
            {
                string nodeName = node.Name;

                if (nodeName.Length > 0)
                {
                    nodeName = nodeName + "\\";
                }

                if (_itemsToBackupNotInTreeView.Contains(nodeName))
                {
                    nodesToRemove.Add(node);
                    RemoveTreeNode(node.Nodes);
                }

            }

            foreach (TreeNode node in nodesToRemove)
            {
                childrenNodes.Remove(node);
            }

        }

        /// <summary>
        /// Puts the form into its busy state before a run thread starts: status text, progress
        /// style, buttons, tab and tray. The realtime branch reads _currentRealtime as it is at
        /// call time. runSync and runBackup set that flag before calling.
        /// </summary>
        public void PrepareFormForAction()
        {


            // An empty backup list is logged as an error, but the action still goes ahead.
            if (Settings.current.ItemsToBackup.Count == 0)
            {
                Settings.Log(AutomaticUSBBackup.Properties.Resources.NoItemsInTheBackupLlist, true);
            }

            if (!_currentRealtime)
            {
                labelStatusAdvanced.Text = AutomaticUSBBackup.Properties.Resources.StatusInitializing; //"Status: Initializing";
                pictureBoxStatus.Image = AutomaticUSBBackup.Properties.Resources.status_idle;
                labelStatus.Text = AutomaticUSBBackup.Properties.Resources.Idle;
                progressBarFilesAuto.Style = ProgressBarStyle.Continuous;
                progressBarFiles.Style = ProgressBarStyle.Continuous;
                labelFilesCopiedAdv.Visible = true;
                labelFilesRemainingAdv.Visible = true;
                labelAdvNumberOfFiles.Visible = true;

                pictureBoxRealtime.Visible = false;
                labelRealtime.Visible = false;
            }
            else
            {
                // Realtime runs have no fixed end, so both bars show a marquee and the counters
                // read n/a.
                progressBarFilesAuto.Style = ProgressBarStyle.Marquee;
                progressBarFiles.Style = ProgressBarStyle.Marquee;
                labelAdvNumberOfFiles.Visible = false;
                labelFilesRemainingAdv.Text = AutomaticUSBBackup.Properties.Resources.FilesRemaining+AutomaticUSBBackup.Properties.Resources.na;
                labelFilesCopiedAdv.Text = AutomaticUSBBackup.Properties.Resources.FilesCopied+AutomaticUSBBackup.Properties.Resources.na;

                pictureBoxRealtime.Visible = true;
                labelRealtime.Visible = true;
            }
            


            this.Cursor = Cursors.WaitCursor;
            // Clears any earlier stop request, so ThreadDone's close-after-action check applies to
            // this run.
            _requestingStop = false;
            buttonBackup.Enabled = false;        
            buttonRestore.Enabled = false;
            buttonSaveConfig.Enabled = false;
            buttonLoadConfig.Enabled = false;
            buttonSynch.Enabled = false;
            buttonQuit.Enabled = false;            
            buttonStop.Enabled = true;   
       
            labelErrorOccurred.Hide();

            // Switches to the status tab when the advanced view is showing.
            if (checkBoxAdvanced.Checked)
            {
                tabControlAdvanced.SelectTab(0);
            }
            // icons[0] marks a running action. timer1 animates the tray icon only for runs that
            // are not realtime.
            notifyIcon1.Icon = icons[0];
            timer1.Enabled = !_currentRealtime;
            // The tray menu's last item becomes Stop. toolStripMenuItemQuit_Click tests this text
            // to choose between stopping and closing.
            toolStripMenuItemQuit.Text = "Stop";
        }
        /// <summary>
        /// This restores the idle button state and disables Stop. In locked mode only the button
        /// for the configured action comes back, and Sync only where the licence allows it, as at
        /// startup.
        /// </summary>
        public void EnableButtons()
        {
            // Here allowUserToEnter_ADVANCED_MODE is read as the lock flag, in line with the
            // constructor.
            bool locked = Settings.current.allowUserToEnter_ADVANCED_MODE;
            buttonBackup.Enabled = !locked || Settings.current.actionType == ActionType.Backup;
            buttonRestore.Enabled = !locked || Settings.current.actionType == ActionType.Restore;
            buttonSaveConfig.Enabled = !locked;
            // radioButtonSyncAuto.Enabled carries the licence check. SetVersionDisplay disables it
            // for the standard, commercial and realtime licences.
            buttonSynch.Enabled = (!locked || Settings.current.actionType == ActionType.Sync) && radioButtonSyncAuto.Enabled;
            buttonLoadConfig.Enabled = !locked;
            buttonQuit.Enabled = true;
            buttonStop.Enabled = false;
           
        }
        /// <summary>
        /// Ends a run. In realtime mode it waits between passes while keeping the UI responsive,
        /// then starts the same action again at the end. Otherwise it returns the form to idle,
        /// reports the result and rebuilds the trees.
        /// </summary>
        public void ThreadDone()
        {          
            if (_currentRealtime)
            {
                labelCurrentFile.Text = "";
                labelCurrentFile2.Text = "";

                labelStatusAdvanced.Text = AutomaticUSBBackup.Properties.Resources.Status + AutomaticUSBBackup.Properties.Resources.statusRealtime;
                
                // 200 waits of 100 ms give a pause of about 20 seconds. DoEvents lets Stop be
                // clicked during the pause, and clearing _currentRealtime ends the wait early.
                for (int i = 0; i < 200; i++) 
                {
                    Thread.Sleep(100);
                    Application.DoEvents();
                    if (!_currentRealtime)
                    {
                        break;
                    }
                }
            }
     

            Settings.Log(AutomaticUSBBackup.Properties.Resources.ActionComplete, false);
            timer1.Enabled = false;

             // The idle reset is the reverse of PrepareFormForAction and also sets _currentAction
             // back to Prompt, which unblocks the advanced tabs.
             if (!_currentRealtime)
             {
                 EnableButtons();
                 progressBarFilesAuto.Value = 0;
                 progressBarFiles.Value = 0;
                 labelStatusAdvanced.Text = AutomaticUSBBackup.Properties.Resources.Status;
                 pictureBoxStatus.Image = AutomaticUSBBackup.Properties.Resources.status_idle;
                 labelStatus.Text = AutomaticUSBBackup.Properties.Resources.Idle;
                 labelFilesRemaining.Text = "0";
                 labelFilesRemainingAdv.Text = AutomaticUSBBackup.Properties.Resources.FilesRemaining + "0";
                 labelCurrentFile.Text = "";
                 labelCurrentFile2.Text = "";
                 _currentAction = ActionType.Prompt;
                 progressBarFilesAuto.Style = ProgressBarStyle.Continuous;
                 progressBarFiles.Style = ProgressBarStyle.Continuous;
                 labelFilesCopiedAdv.Visible = true;
                 labelFilesRemainingAdv.Visible = true;
                 labelAdvNumberOfFiles.Visible = true;
                 notifyIcon1.Icon = icons[1];
                 toolStripMenuItemQuit.Text = "Quit";

                 pictureBoxRealtime.Visible = false;
                 labelRealtime.Visible = false;
             }
             else
             {
                 // Realtime keeps the busy icon, since another pass follows.
                 notifyIcon1.Icon = icons[0];
             }

            // For None, a completion message appears only when the after-action is Prompt, and the
            // text changes when BackupSet._shouldStop is set. Error shows a fixed prefix plus
            // errorMessage. Any other value shows errorMessage alone as a warning. Both non-None
            // cases reset hasError and errorMessage.
            if (hasError == ErrorType.None)
            {
                string operationString = AutomaticUSBBackup.Properties.Resources.OperationCompleted;               
                if (_currentBackupSet._shouldStop == true)
                {
                    operationString = AutomaticUSBBackup.Properties.Resources.UserStopOperation;
                }
                if (Settings.current.afterActionType == AfterActionType.Prompt)
                {
                    MessageBox.Show(operationString, AutomaticUSBBackup.Properties.Resources.Notice, MessageBoxButtons.OK);
                }
                // Auto-close needs an autorun session, the Close after-action and no Stop. The
                // return skips the tree rebuild on a form that is closing.
                if (Settings.current.doAutoRunThisSession && Settings.current.afterActionType == AfterActionType.Close
                    && _requestingStop == false)
                {

                    skipCloseWarning = true;
                    Close();
                    return;
                }
            }
            else if (hasError == ErrorType.Error)
            {
                MessageBox.Show(AutomaticUSBBackup.Properties.Resources.OperationHaveAError + errorMessage, AutomaticUSBBackup.Properties.Resources.Error, MessageBoxButtons.OK);
                hasError = ErrorType.None;
                errorMessage = String.Empty;
            }
            else
            {
                MessageBox.Show(errorMessage, AutomaticUSBBackup.Properties.Resources.Warning, MessageBoxButtons.OK);
                hasError = ErrorType.None;
                errorMessage = String.Empty;
            }

            // The trees are rebuilt so that new archive content appears. Realtime passes skip the
            // rebuild.
            if (!_currentRealtime)
            {
                FileUtils.CreateTree(treeViewFileBrowser, true, showUSB);
                FileUtils.CreateTree(threeStateTreeViewArchiveBrowser, false);
                threeStateTreeViewArchiveBrowser.Nodes[0].Expand();
                FileUtils.CheckmarkItemsToBackupInTreeView(treeViewFileBrowser, _currentBackupSet.ItemsToBackup);
                // Marks the first estimate as done, so a later visit to the file browser tab does
                // not start another one.
                _firstTimeCalculateSize = false;               
                this.Cursor = Cursors.Default;
            }
         

       
            // The realtime loop continues here. The next pass runs UpdateSettings,
            // PrepareFormForAction and a new thread again. Restore never repeats, because
            // runRestore sets realtime to false.
            if (   _currentRealtime)
            {
                   if (_currentAction == ActionType.Backup)
                   {
                       this.runBackup();
                   }
                   else if (_currentAction == ActionType.Restore)
                   {
                       this.runRestore();
                   }
                   else if (_currentAction == ActionType.Sync)
                   {
                       this.runSync();
                   }
             }
         

        }

        /// <summary>
        /// Logs the message and, for errors, shows the error label on the main panel.
        /// </summary>
        public void ThreadsafeLog(string msg, bool isError)
        {
            Settings.Log(msg, isError);
            if (isError == true)
            {
                labelErrorOccurred.Show();
            }
        }
        /// <summary>
        /// Turns timer1 on if it is off. Repeated calls have no further effect.
        /// </summary>
        public void CopyAction()
        {
            if (timer1.Enabled == false)
            {
                timer1.Enabled = true;
                
            }
 
        }

        /// <summary>
        /// Realtime counterpart of UpdateProgressBar. It does nothing outside realtime mode and
        /// shows only the current file and the status. While an action runs, the short label holds
        /// the name returned by LongPathFile.GetName, and the text box holds the full path.
        /// </summary>
        public void ActiveFile(string currentFileBeingCopied)
        {
            if (_currentRealtime)
            {
                labelCurrentFile.Text = currentFileBeingCopied;

                if (_currentAction != ActionType.Prompt)
                {
                    labelCurrentFile.Text = LongPathFile.GetName(currentFileBeingCopied);
                }

                labelCurrentFile2.Text = AutomaticUSBBackup.Properties.Resources.CurrentFile + currentFileBeingCopied;

                if (_currentAction == ActionType.Backup)
                {

                    labelStatusAdvanced.Text = AutomaticUSBBackup.Properties.Resources.Status+AutomaticUSBBackup.Properties.Resources.PerformingBackup;
                }
                else if (_currentAction == ActionType.Sync)
                {

                    labelStatusAdvanced.Text = AutomaticUSBBackup.Properties.Resources.Status + AutomaticUSBBackup.Properties.Resources.PerformingSync;
                }

                
                // Update forces an immediate repaint instead of waiting for the next paint cycle.
                labelCurrentFile.Update();
                labelCurrentFile2.Update();
                labelStatusAdvanced.Update();
            }
 
        }
        
        /// <summary>
        /// Shows progress for runs that are not realtime. Once the estimate is done, remaining is
        /// _totalFiles minus progressFiles: 120 estimated and 45 done show 75 remaining and 45
        /// copied. While the estimate is still running, sync shows filesCopied with "?" and other
        /// actions show progressFiles with a calculating text.
        /// </summary>
        public void UpdateProgressBar(long progressBytes, int progressFiles, int filesCopied,string currentFileBeingCopied)
        {
            if (_currentRealtime)
            {
                return;
            }
            if (!_calculatingArchiveSize)
            {
                // When progress passes the estimate, the counter labels keep their last values
                // instead of showing a negative number.
                if (_totalFiles - progressFiles >= 0)
                {
                    labelFilesRemaining.Text = Convert.ToString(_totalFiles - progressFiles);

                    labelFilesCopied.Text = Convert.ToString(progressFiles);

                    labelFilesRemainingAdv.Text = AutomaticUSBBackup.Properties.Resources.FilesRemaining + Convert.ToString(_totalFiles - progressFiles);

                    labelFilesCopiedAdv.Text = AutomaticUSBBackup.Properties.Resources.FilesCopied + Convert.ToString(progressFiles);
                }

                // ProgressBar.Value throws outside Minimum to Maximum. progressFiles above the
                // estimate therefore pins the bars at Maximum.
                if (progressFiles > progressBarFiles.Maximum)
                {
                progressBarFilesAuto.Value = progressBarFilesAuto.Maximum;
                progressBarFiles.Value = progressBarFiles.Maximum;
                }
                else if (progressBytes < progressBarFiles.Minimum)
                {
                    progressBarFilesAuto.Value = progressBarFilesAuto.Minimum;
                    progressBarFiles.Value = progressBarFiles.Minimum;
                }
                else
                {
                    progressBarFilesAuto.Value = progressFiles;
                    progressBarFiles.Value = progressFiles;
                }


            }
            else if (_currentAction == ActionType.Sync)
            {
                labelFilesCopied.Text = Convert.ToString(filesCopied);
                labelFilesRemaining.Text = "?";
               

                labelFilesRemainingAdv.Text = AutomaticUSBBackup.Properties.Resources.FilesRemaining + "?";
            }
            else
            {

                labelFilesRemaining.Text = AutomaticUSBBackup.Properties.Resources.Calculating;
                labelFilesCopied.Text = Convert.ToString(progressFiles);

                labelFilesRemainingAdv.Text = AutomaticUSBBackup.Properties.Resources.FilesRemaining + AutomaticUSBBackup.Properties.Resources.Calculating;

                labelFilesCopiedAdv.Text = AutomaticUSBBackup.Properties.Resources.FilesCopied + Convert.ToString(progressFiles);

            }


            // The current file is shown in all three cases above, even while the estimate is still
            // running.
            labelCurrentFile.Text = currentFileBeingCopied;

            if (_currentAction != ActionType.Prompt)
            {
				labelCurrentFile.Text = LongPathFile.GetName(currentFileBeingCopied);
            }

            labelCurrentFile2.Text = AutomaticUSBBackup.Properties.Resources.CurrentFile+currentFileBeingCopied;


            labelCurrentFile.Update();
            labelFilesRemainingAdv.Update();
            labelFilesCopiedAdv.Update();
            labelFilesRemaining.Update();
            labelFilesCopied.Update();

            }

        /// <summary>
        /// Validates and copies the form first, and nothing is saved if UpdateSettings refuses the
        /// destination. Cancelling the dialog leaves the copied settings changed in memory only.
        /// </summary>
        private void buttonSaveConfig_Click(object sender, EventArgs e)
        {
            if (UpdateSettings())
            {
                SaveFileDialog dlgSaveFile = new SaveFileDialog();
                dlgSaveFile.InitialDirectory = Settings.DataPath();
                dlgSaveFile.Filter = AutomaticUSBBackup.Properties.Resources.ConfigFileFilter;
                dlgSaveFile.FilterIndex = 1;
                DialogResult dialogResult = dlgSaveFile.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    Settings.SaveConfig(dlgSaveFile.FileName, Settings.current);
                }
            }
        }

        /// <summary>
        /// After Settings.LoadConfig, UpdateForm pushes the loaded settings into the controls.
        /// </summary>
        private void buttonLoadConfig_Click(object sender, EventArgs e)
        {
			OpenFileDialog dlgOpenFile = new OpenFileDialog();
			dlgOpenFile.InitialDirectory = Settings.DataPath();
			dlgOpenFile.Filter = AutomaticUSBBackup.Properties.Resources.ConfigFileFilter;
			dlgOpenFile.FilterIndex = 1;
			DialogResult dialogResult = dlgOpenFile.ShowDialog();
			if (dialogResult == DialogResult.OK)
			{
				Settings.LoadConfig(dlgOpenFile.FileName, false);
			}
			// The form is refreshed and the estimate restarted even when the dialog is cancelled.
			// A running estimate is cancelled first, as before every action.
            while (_currentBackupSet.backgroundWorkerAddFiles.IsBusy)
            {
                _currentBackupSet.backgroundWorkerAddFiles.CancelAsync();
                Application.DoEvents();
            }
			UpdateForm();        
            _currentBackupSet.backgroundWorkerAddFiles.RunWorkerAsync();
        }

        private void buttonSync_Click(object sender, EventArgs e)
        {
            this.runSync();
            
        }
        /// <summary>
        /// Sync's estimate is computed synchronously on this thread, and the bar maximum is twice
        /// the file count, so 150 files give a maximum of 300. Realtime mode skips the bar setup
        /// and shows n/a counters instead.
        /// </summary>
        private void runSync()
        {
            if (!UpdateSettings())
            {
                return;
            }
            // CancelAsync only requests cancellation. The loop pumps messages until the worker's
            // completion is processed and IsBusy turns false. The same loop appears before every
            // action and before each new estimate.
            while (_currentBackupSet.backgroundWorkerAddFiles.IsBusy)
            {
                _currentBackupSet.backgroundWorkerAddFiles.CancelAsync();
                Application.DoEvents();
            }
            _currentAction = ActionType.Sync;
            _currentBackupSet._doActionType = ActionType.Sync;


            // Realtime applies only when the after-action is Realtime. The flag is copied to the
            // set as well.
            _currentRealtime = Settings.current.afterActionType == AfterActionType.Realtime;
            _currentBackupSet._isRealtime = _currentRealtime;

            Settings.SaveDefaultConfig();

           
            
            PrepareFormForAction();

            // CalcTotalBackupInfo runs on this thread, so the window waits until it returns.
            BackupInfo estimate = _currentBackupSet.CalcTotalBackupInfo();
            _totalFiles = Convert.ToInt32(estimate.NumberOfFiles);

            if (!_currentRealtime)
            {
                progressBarFiles.Maximum = Convert.ToInt32(estimate.NumberOfFiles * 2);
                progressBarFilesAuto.Maximum = Convert.ToInt32(estimate.NumberOfFiles * 2);
                progressBarFiles.Minimum = 0;
                progressBarFilesAuto.Minimum = 0;
                progressBarFiles.Value = 0;
                progressBarFilesAuto.Value = 0;
                labelStatusAdvanced.Text = AutomaticUSBBackup.Properties.Resources.Status + AutomaticUSBBackup.Properties.Resources.PerformingSync;
                pictureBoxStatus.Image = AutomaticUSBBackup.Properties.Resources.status_sync;
                labelStatus.Text = AutomaticUSBBackup.Properties.Resources.Sync;
            }
            else
            {
                labelStatusAdvanced.Text = AutomaticUSBBackup.Properties.Resources.Status + AutomaticUSBBackup.Properties.Resources.statusRealtime;
                pictureBoxStatus.Image = AutomaticUSBBackup.Properties.Resources.status_sync;
                labelStatus.Text = AutomaticUSBBackup.Properties.Resources.Sync;
                labelFilesRemaining.Text = AutomaticUSBBackup.Properties.Resources.na;
                labelFilesRemainingAdv.Text = AutomaticUSBBackup.Properties.Resources.FilesRemaining + AutomaticUSBBackup.Properties.Resources.na;


                labelFilesCopied.Text = AutomaticUSBBackup.Properties.Resources.na;
                labelFilesCopiedAdv.Text = AutomaticUSBBackup.Properties.Resources.FilesCopied + AutomaticUSBBackup.Properties.Resources.na;

            }
           
            Settings.Log(AutomaticUSBBackup.Properties.Resources.StartingSynchronization, false);


            // The action runs on a new Thread, which keeps the BackgroundWorker free for the size
            // estimate.
            System.Threading.Thread startThread
                        = new System.Threading.Thread(new System.Threading.ThreadStart(_currentBackupSet.Sync));

            startThread.Start();

        }

        private void buttonBackup_Click(object sender, EventArgs e)
        {
            this.runBackup();
        }
        /// <summary>
        /// Unlike sync, backup starts the size estimate in the background and pumps messages until
        /// it ends before Backup starts. The bars are not set here. _calculatingArchiveSize marks
        /// the estimate as belonging to this backup for UpdateProgressBar and UpdateArchiveStats.
        /// </summary>
        private void runBackup()
        {
            if (!UpdateSettings())
                return;

            while (_currentBackupSet.backgroundWorkerAddFiles.IsBusy)
            {
                _currentBackupSet.backgroundWorkerAddFiles.CancelAsync();
                Application.DoEvents();
            }
            
            _currentAction = ActionType.Backup;
            _currentBackupSet._doActionType = ActionType.Backup;

            _currentRealtime = Settings.current.afterActionType == AfterActionType.Realtime;
            _currentBackupSet._isRealtime = _currentRealtime;


            Settings.SaveDefaultConfig();
            // The destination folder is created if it is missing, after the config is saved and
            // before the thread starts.
            if (!LongPathDirectory.Exists(Settings.current.DirToBackupTo))
            {
                LongPathDirectory.CreateDirectory(Settings.current.DirToBackupTo);
            }


            PrepareFormForAction();
            StartCalculatingArchiveSize();

            if (!_currentRealtime)
            {
                labelStatusAdvanced.Text = AutomaticUSBBackup.Properties.Resources.Status+AutomaticUSBBackup.Properties.Resources.PerformingBackup;

                pictureBoxStatus.Image = AutomaticUSBBackup.Properties.Resources.status_backup;
                labelStatus.Text = AutomaticUSBBackup.Properties.Resources.Backup;

                labelFilesRemaining.Text = String.Format("[{0}]", AutomaticUSBBackup.Properties.Resources.Calculating);
                labelFilesRemainingAdv.Text = String.Format("[{0}]", AutomaticUSBBackup.Properties.Resources.Calculating);
            }
            else
            {
                labelStatusAdvanced.Text = AutomaticUSBBackup.Properties.Resources.Status + AutomaticUSBBackup.Properties.Resources.statusRealtime;
               
                pictureBoxStatus.Image = AutomaticUSBBackup.Properties.Resources.status_backup;
                labelStatus.Text = AutomaticUSBBackup.Properties.Resources.Backup;

                labelFilesRemaining.Text = AutomaticUSBBackup.Properties.Resources.na;
                labelFilesRemainingAdv.Text = AutomaticUSBBackup.Properties.Resources.FilesRemaining + AutomaticUSBBackup.Properties.Resources.na;

                

                labelFilesCopied.Text = AutomaticUSBBackup.Properties.Resources.na;
                labelFilesCopiedAdv.Text = AutomaticUSBBackup.Properties.Resources.FilesCopied + AutomaticUSBBackup.Properties.Resources.na;
            }
            // Waits for the estimate started by StartCalculatingArchiveSize. Stop can still cancel
            // it through stopAction while this loop runs.
            while (_currentBackupSet.backgroundWorkerAddFiles.IsBusy)
            {
                Application.DoEvents();
            }

            Settings.Log(AutomaticUSBBackup.Properties.Resources.StartingBackup, false);


            System.Threading.Thread startThread
                        = new System.Threading.Thread(new System.Threading.ThreadStart(_currentBackupSet.Backup));

            startThread.Start();
        }
        /// <summary>
        /// The flag must be set before RunWorkerAsync, so that UpdateArchiveStats sees an estimate
        /// that belongs to a backup.
        /// </summary>
        private void StartCalculatingArchiveSize()
        {
            _calculatingArchiveSize = true;
            _currentBackupSet.backgroundWorkerAddFiles.RunWorkerAsync();
        }
        private void buttonRestore_Click(object sender, EventArgs e)
        {
            this.runRestore();

        }
        /// <summary>
        /// Checks run in this order: settings valid, destination folder exists, restore not
        /// disabled, optional warning accepted. Restore never runs in realtime mode and sets its
        /// bars from a synchronous estimate.
        /// </summary>
        private void runRestore()
        {
            if (!UpdateSettings())
                return;

            while (_currentBackupSet.backgroundWorkerAddFiles.IsBusy)
            {
                _currentBackupSet.backgroundWorkerAddFiles.CancelAsync();
                Application.DoEvents();
            }
            if (!LongPathDirectory.Exists(Settings.current.DirToBackupTo))
            {
                MessageBox.Show(AutomaticUSBBackup.Properties.Resources.ProblemWithBackupDirectoryToRestoreFrom,AutomaticUSBBackup.Properties.Resources.CannotProceed
                    , MessageBoxButtons.OK);
                return;
            }

            if (Settings.current.disableRestore)
            {
                MessageBox.Show(AutomaticUSBBackup.Properties.Resources.TheRestoreOptionHasBeenDisabled, AutomaticUSBBackup.Properties.Resources.CannotProceed, MessageBoxButtons.OK);
                return;
            }

            DialogResult result;
            // With warnRestore off, the warning counts as accepted.
            if (Settings.current.warnRestore)
            {
                result = MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.RestoreWillOverwriteALLTheLocalFiles, Settings.current.DirToBackupTo),
                 AutomaticUSBBackup.Properties.Resources.Warning, MessageBoxButtons.YesNo);
            }
            else
            {
                result = DialogResult.Yes;
            }
            if (result == DialogResult.Yes)
            {
                Settings.SaveDefaultConfig();
                PrepareFormForAction();
                _currentAction = ActionType.Restore;
                _currentBackupSet._doActionType = ActionType.Restore;

                _currentRealtime = false;
                _currentBackupSet._isRealtime = _currentRealtime;


                BackupInfo estimate = _currentBackupSet.CalcTotalBackupInfo();
                _totalFiles = Convert.ToInt32(estimate.NumberOfFiles);
                progressBarFilesAuto.Maximum = Convert.ToInt32(estimate.NumberOfFiles);
                progressBarFiles.Maximum = Convert.ToInt32(estimate.NumberOfFiles);
                progressBarFiles.Minimum = 0;
                progressBarFilesAuto.Minimum = 0;
                progressBarFiles.Value = 0;
                progressBarFilesAuto.Value = 0;
                labelStatusAdvanced.Text = AutomaticUSBBackup.Properties.Resources.Status+AutomaticUSBBackup.Properties.Resources.PerformingRestore;
                pictureBoxStatus.Image = AutomaticUSBBackup.Properties.Resources.status_restore;
                labelStatus.Text = AutomaticUSBBackup.Properties.Resources.Restore;
             

                System.Threading.Thread startThread
                            = new System.Threading.Thread(new System.Threading.ThreadStart(_currentBackupSet.Restore));

                startThread.Start();
            }
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            this.stopAction();
            
        }
        /// <summary>
        /// Ends realtime repetition first, so ThreadDone will not restart the action. It then
        /// cancels any running estimate, turns off autorun so no auto-close follows, and asks the
        /// BackupSet to stop. It does not wait for the action thread, and it shows Idle straight
        /// away.
        /// </summary>
        private void stopAction()
        {
            _currentRealtime = false;
            _currentBackupSet._isRealtime = false;
            while (_currentBackupSet.backgroundWorkerAddFiles.IsBusy)
            {
                _currentBackupSet.backgroundWorkerAddFiles.CancelAsync();
                Application.DoEvents();
            }
            Settings.current.doAutoRunThisSession = false;
            _requestingStop = true;
            _currentBackupSet.RequestStop();
            Application.DoEvents(); //So "status: initalizing" gets reported faster
            labelStatusAdvanced.Text = AutomaticUSBBackup.Properties.Resources.Status+AutomaticUSBBackup.Properties.Resources.Idle;
            pictureBoxStatus.Image = AutomaticUSBBackup.Properties.Resources.status_idle;
            labelStatus.Text = AutomaticUSBBackup.Properties.Resources.Idle;
            Settings.Log(AutomaticUSBBackup.Properties.Resources.StopClicked, false);

        }

        /// <summary>
        /// Restores only the items picked in the archive tree. The folder and disabled checks run
        /// before UpdateSettings here. Nothing happens if _selectedItemsToRestore is empty after
        /// UpdateSettings has read the archive tree, and no overwrite warning is shown.
        /// </summary>
        private void buttonRestoreSelected_Click(object sender, EventArgs e)
        {
            if (!LongPathDirectory.Exists(Settings.current.DirToBackupTo))
            {
                MessageBox.Show(AutomaticUSBBackup.Properties.Resources.ProblemWithBackupDirectoryToRestoreFrom, AutomaticUSBBackup.Properties.Resources.CannotProceed
                    , MessageBoxButtons.OK);
                return;
            }

            if (Settings.current.disableRestore)
            {
                MessageBox.Show(AutomaticUSBBackup.Properties.Resources.TheRestoreOptionHasBeenDisabled, AutomaticUSBBackup.Properties.Resources.CannotProceed, MessageBoxButtons.OK);
                return;
            }
            if (!UpdateSettings())
                return;
           
                
            if (_currentBackupSet._selectedItemsToRestore.Count == 0)
            {
                return;
            }

            PrepareFormForAction();
            // The estimate comes from the selected list alone, so the bars count only those files.
            BackupInfo estimate = FileUtils.GetEstimatesFromList(_currentBackupSet._selectedItemsToRestore);
          
            _totalFiles = Convert.ToInt32(estimate.NumberOfFiles);
            progressBarFilesAuto.Maximum = Convert.ToInt32(estimate.NumberOfFiles);
            progressBarFiles.Maximum = Convert.ToInt32(estimate.NumberOfFiles);
            progressBarFiles.Minimum = 0;
            progressBarFilesAuto.Minimum = 0;
            progressBarFiles.Value = 0;
            progressBarFilesAuto.Value = 0;
            Settings.SaveDefaultConfig();
            labelStatusAdvanced.Text = AutomaticUSBBackup.Properties.Resources.Status+AutomaticUSBBackup.Properties.Resources.PerformingRestore;
            pictureBoxStatus.Image = AutomaticUSBBackup.Properties.Resources.status_restore;
            labelStatus.Text = AutomaticUSBBackup.Properties.Resources.Restore;
            _currentAction = ActionType.Restore;
            _currentBackupSet._doActionType = ActionType.Restore;
            System.Threading.Thread startThread
                        = new System.Threading.Thread(new System.Threading.ThreadStart(_currentBackupSet.RestoreSelected));

            startThread.Start();

        }

        /// <summary>
        /// UpdateSettings runs before the dialog, which copies the tree ticks into the backup set
        /// before the trees are rebuilt below. The chosen folder reaches Settings only on the next
        /// UpdateSettings.
        /// </summary>
        private void buttonChangeBackupDir_Click(object sender, EventArgs e)
        {
            if (!UpdateSettings())
            {
                return;
            }
            FolderBrowserDialog dlgBrowsePath = new FolderBrowserDialog();

            DialogResult dialogResult = dlgBrowsePath.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                textBoxDestination.Text = dlgBrowsePath.SelectedPath;
            }
            FileUtils.CreateTree(treeViewFileBrowser, true, showUSB);
            FileUtils.CreateTree(threeStateTreeViewArchiveBrowser, false);
            if (Settings.current.backupLocationType == BackupLocationType.BackupUSBDriveToLocal)
            {
                treeViewFileBrowser.Nodes[0].Expand();
            }
            threeStateTreeViewArchiveBrowser.Nodes[0].Expand();

        }

        /// <summary>
        /// Asks for confirmation unless skipCloseWarning is set, then validates and saves the
        /// settings. A refused destination in UpdateSettings cancels the close. Exceptions from
        /// UpdateAllConfigFile are swallowed, so they never keep the window open.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
          
            if (!skipCloseWarning)
            {
               if (MessageBox.Show("Are you sure you wish to quit?",
                     "Confirm exit", MessageBoxButtons.YesNo) == DialogResult.No)
               {
                  e.Cancel = true;
               }
            }

            if (!e.Cancel)
            {
                // base.OnClosing raises the Closing event before the settings are copied and
                // written.
                base.OnClosing(e);
                if (!UpdateSettings())
                    e.Cancel = true;
                else
                {
                    Settings.SaveDefaultConfig();
                }
                try
                {
                    Settings.UpdateAllConfigFile();
                }
                catch (Exception)
                {
                    
                }
            }


        }

        /// <summary>
        /// A click on any node stops a running estimate, lets FileUtils.UpdateSpecialPaths adjust
        /// the node, and starts a fresh estimate so the size labels follow the new ticks.
        /// </summary>
        private void treeViewFileBrowser_NodeMouseClick(object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
        {
            while (_currentBackupSet.backgroundWorkerAddFiles.IsBusy)
            {
                _currentBackupSet.backgroundWorkerAddFiles.CancelAsync();
                Application.DoEvents();
            }

            ThreeStateTreeNode node = e.Node as ThreeStateTreeNode;


            FileUtils.UpdateSpecialPaths(node, this.treeViewFileBrowser);
            buttonStop.Enabled = true;
            labelArchiveSize.Text = AutomaticUSBBackup.Properties.Resources.Calculating;
            labelNumberOfFilesAdvanced.Text = AutomaticUSBBackup.Properties.Resources.Calculating;

            // Checked again because RunWorkerAsync throws InvalidOperationException while the
            // worker is still busy.
            if (!_currentBackupSet.backgroundWorkerAddFiles.IsBusy)
            {
                _currentBackupSet.backgroundWorkerAddFiles.RunWorkerAsync();
            }
        }

        /// <summary>
        /// A first child with empty text marks a node whose folder has not been read yet.
        /// EnumerateDirectory fills the node on its first expand, and the wait cursor covers that
        /// read.
        /// </summary>
        private void treeViewFileBrowser_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            //Any code here will occur when the "+" is clicked or the Tree is Expanded
            if (e.Node.Nodes[0].Text == "")
            {
                this.Cursor = Cursors.WaitCursor;
                FileUtils.EnumerateDirectory(e.Node as ThreeStateTreeNode, this.treeViewFileBrowser, true);
                this.Cursor = Cursors.Default;
            }


        }
        /// <summary>
        /// The archive tree gets the same lazy fill, but passes false where the file browser passes
        /// true.
        /// </summary>
        private void treeViewArchiveFileBrowser_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            //Any code here will occur when the "+" is clicked or the Tree is Expanded
            if (e.Node.Nodes[0].Text == "")
            {
                this.Cursor = Cursors.WaitCursor;
                FileUtils.EnumerateDirectory(e.Node as ThreeStateTreeNode, this.threeStateTreeViewArchiveBrowser, false);
                this.Cursor = Cursors.Default;
            }
        }

        public ThreeStateTreeView GetTreeViewFileBrowser()
        {
            return treeViewFileBrowser;
        }

        /// <summary>
        /// Process.Start with a folder path opens that folder in the shell's file browser. The
        /// archive button works the same way.
        /// </summary>
        private void buttonDeletedBrowse_Click(object sender, EventArgs e)
        {
            Process.Start(Settings.current.DirRecycle);
        }

        private void buttonExploreArchive_Click(object sender, EventArgs e)
        {
            Process.Start(Settings.current.DirToBackupTo);
            
        }

        /// <summary>
        /// Walks the tree from T. A fully checked node adds its archive path and does not descend
        /// further. A partly checked node recurses into its children. An unchecked node adds
        /// nothing. With DirToBackupTo "E:\Arc\" and node path "Docs\Letters" the entry is
        /// "E:\Arc\Docs\Letters". In drive-to-local mode the whole-drive node name and its
        /// separator are removed first.
        /// </summary>
        private void RecursivelyAddItemsToRestoreList(ThreeStateTreeNode T, List<string> restoreList)
        {
            if (T.State == CheckBoxState.Checked)
            {
                if (Settings.current.backupLocationType == BackupLocationType.BackupUSBDriveToLocal)
                {
                    restoreList.Add(Settings.current.DirToBackupTo+T.FullPath.Replace(Settings._SELECT_WHOLE_LOCAL_USB_DRIVE_STRING + "\\", ""));   
                }
                else
                {
                    restoreList.Add(Settings.current.DirToBackupTo+T.FullPath);
                }
            }
            else if (T.State == CheckBoxState.Indeterminate)
            {
                foreach (TreeNode n in T.Nodes)
                {
                    ThreeStateTreeNode N = n as ThreeStateTreeNode;
                    RecursivelyAddItemsToRestoreList(N, restoreList);
                }
            }
        }

        /// <summary>
        /// Opens the product's pages through the shell's default handler. The support button and
        /// the link labels below work the same way.
        /// </summary>
        private void buttonCheckForUpdates_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.product.example/versions.htm");
        }
        

        private void buttonOnlineSupport_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.product.example/support.htm");
        }

        /// <summary>
        /// Only fills the text box. UpdateSettings stores the path with a trailing backslash.
        /// </summary>
        private void buttonRecycleChangeDir_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlgBrowsePath = new FolderBrowserDialog();

            DialogResult dialogResult = dlgBrowsePath.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                textBoxRecycleDir.Text = dlgBrowsePath.SelectedPath;
            }

        }

        /// <summary>
        /// Confirms the change. On Yes, UpdateSettings records the newly checked location and the
        /// destination is reset. Local-to-USB uses AppDrive() plus the machine name and
        /// "_BackupUSBArchive\", created if missing. USB-to-local uses the same folder name under
        /// C:\ and reminds the user to set it. The backup list is then emptied. On No the two
        /// checks are swapped back.
        /// </summary>
        private void radioButtonBackupLocalFilesToUSB_Click(object sender, EventArgs e)
        {
            DialogResult result;
            result = MessageBox.Show(AutomaticUSBBackup.Properties.Resources.ByChangingThisOptionBackup, AutomaticUSBBackup.Properties.Resources.Question, 
                MessageBoxButtons.YesNo);
            if (result.Equals(DialogResult.Yes))
            {
                if (!UpdateSettings())
                    return; 

                if (Settings.current.backupLocationType == BackupLocationType.BackupLocalToUSBDrive)
                {
                    Settings.current.DirToBackupTo = Settings.AppDrive() + Environment.MachineName + "_BackupUSBArchive" + "\\";
                    if (!LongPathDirectory.Exists(Settings.current.DirToBackupTo))
                    {
                        LongPathDirectory.CreateDirectory(Settings.current.DirToBackupTo);
                    }
                }
                else
                {
                    Settings.current.DirToBackupTo = "C:\\" + Environment.MachineName + "_BackupUSBArchive" + "\\";
                    MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.RememberToSetTheFolderBackup, Settings.current.DirToBackupTo));
                }

                UpdateForm();
                FileUtils.CreateTree(treeViewFileBrowser, true, showUSB);
                FileUtils.CreateTree(threeStateTreeViewArchiveBrowser, false);
                if (Settings.current.backupLocationType == BackupLocationType.BackupUSBDriveToLocal)
                {
                    treeViewFileBrowser.Nodes[0].Expand();
                }
                threeStateTreeViewArchiveBrowser.Nodes[0].Expand();
                Settings.current.ItemsToBackup.Clear();
            }
            else
            {
                if (radioButtonBackupUSBDriveToLocal.Checked)
                {
                    radioButtonBackupUSBDriveToLocal.Checked = false;
                    radioButtonBackupLocalFilesToUSB.Checked = true;
                }
                else
                {
                    radioButtonBackupUSBDriveToLocal.Checked = true;
                    radioButtonBackupLocalFilesToUSB.Checked = false;
                }
            }


        }

        /// <summary>
        /// The preview panel takes the chosen colour. UpdateSettings stores it as HTML text and
        /// UpdateForm restyles the labels. A cancelled dialog still refreshes the form. The
        /// background colour button works the same way.
        /// </summary>
        private void buttonTextColor_Click(object sender, EventArgs e)
        {

            ColorDialog MyDialog = new ColorDialog();

            DialogResult dialogResult = MyDialog.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                panelTextColor.BackColor = MyDialog.Color;
            }

            if (!UpdateSettings())
                return;
            UpdateForm();
        }

        private void buttonBackgroundColor_Click(object sender, EventArgs e)
        {
            ColorDialog MyDialog = new ColorDialog();

            DialogResult dialogResult = MyDialog.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                panelBackgroundColor.BackColor = MyDialog.Color;
            }

            if (!UpdateSettings())
                return;
            UpdateForm();
        }

        /// <summary>
        /// The colour group's Enabled state is flipped on each click instead of being set from
        /// Checked. The settings are then copied and the labels restyled.
        /// </summary>
        private void checkBoxUseCustomColors_CheckedChanged(object sender, EventArgs e)
        {

            groupBoxCommercial.Enabled = !(groupBoxCommercial.Enabled);
            if (!UpdateSettings())
                return;
            UpdateForm();

        }

        private void checkBoxBorder_CheckedChanged(object sender, EventArgs e)
        {
            if (!UpdateSettings())
                return;
            UpdateForm();
        }

        /// <summary>
        /// A click on the file-count label calls PrintBackupSet on the set.
        /// </summary>
        private void labelNumberOfFilesAdvanced_Click(object sender, EventArgs e)
        {

            _currentBackupSet.PrintBackupSet();

        }

        /// <summary>
        /// Two confirmations are needed before the existing archive is deleted. The Archive is
        /// built from Settings.current.compressArchive, which still holds the previous value,
        /// because the box state is copied only later by UpdateSettings. Declining keeps both the
        /// archive and the new tick.
        /// </summary>
        private void checkBoxUseZip_CheckedChanged(object sender, EventArgs e)
        {
            DialogResult result;
            result = MessageBox.Show(AutomaticUSBBackup.Properties.Resources.YouHaveChangedYourCompressionPreferences,
                                     AutomaticUSBBackup.Properties.Resources.CompressionSettings, MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes)
            {
                result = MessageBox.Show(AutomaticUSBBackup.Properties.Resources.AreYouSUREYouWantToDeleteTheExisting,
                                         AutomaticUSBBackup.Properties.Resources.CompressionSettings, MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    Archive archive = new Archive(Settings.current.DirToBackupTo, Settings.current.compressArchive,
                            FileUtils.Decrypt(Settings.current.password));
                    archive.DeleteArchive();
                }
            }
        }

        /// <summary>
        /// Saves at once and rebuilds the trees, so the new display option applies immediately. The
        /// network option and the prompt option below work the same way.
        /// </summary>
        private void checkBoxDispalySystemFiles_CheckedChanged(object sender, EventArgs e)
        {
            if (!UpdateSettings())
                return;
            Settings.SaveDefaultConfig();
            UpdateForm();
        }

        private void cbPromptWhenDeleteFilesDir_CheckedChanged(object sender, EventArgs e)
        {
            if (!UpdateSettings())
                return;
            Settings.SaveDefaultConfig();
            UpdateForm();
        }

        /// <summary>
        /// Ignored in realtime mode, so the realtime status text stays on screen.
        /// </summary>
        public void SetStatusAdvancedLabel(String advanced)
        {
            if (!_currentRealtime)
            {
                labelStatusAdvanced.Text = advanced;
            }
        }

        /// <summary>
        /// Sets both the checkbox and the setting, so a later UpdateSettings keeps the value. The
        /// box's handler is wired to Click, so setting Checked here does not trigger a save.
        /// </summary>
        public void SetPromptWhenDeleteFilesDir(bool prompt)
        {
            cbPromptWhenDeleteFilesDir.Checked = prompt;
            Settings.current.promptWhenDeleteFilesDirTooSmall = prompt;
        }

        /// <summary>
        /// Shows fileName in the read-only text box on the status tab.
        /// </summary>
        public void SetSafetyPrecaution(string fileName)
        {
            labelCurrentSafetyPrecautionFileName.Text = fileName;
        }

        private void checkBoxDisplayNetwork_CheckedChanged(object sender, EventArgs e)
        {
            if (!UpdateSettings())
                return;
            Settings.SaveDefaultConfig();
            UpdateForm();
        }

        /// <summary>
        /// Runs when Sync is checked and when it is unchecked. When checked, it forces local-to-USB
        /// and Incremental and locks the location and type choices. When unchecked, the newly
        /// checked action gets its prompt only if it differs from prevRadioButton. Declining Backup
        /// re-checks Sync. The first handler to run records its own button as the baseline.
        /// </summary>
        private void radioButtonSyncAuto_CheckedChanged(object sender, EventArgs e)
        {
            if (null == prevRadioButton)
                prevRadioButton = (RadioButton)sender;

            if (radioButtonSyncAuto.Checked == true)
            {               
                radioButtonBackupLocalFilesToUSB.Checked = true;
                radioButtonIncremental.Checked = true;
                radioButtonBackupUSBDriveToLocal.Enabled = false;
                radioButtonBackupLocalFilesToUSB.Enabled = false;
                radioButtonIncremental.Enabled = false;
                radioButtonMirror.Enabled = false;
                radioButtonOverwriteAll.Enabled = false;
                radioButtonTimeStamped.Enabled = false;
                radioButtonNeverOverwrite.Enabled = false;
                radioButtonFreshArchive.Enabled = false;

            }
            else
            {
                if (radioButtonBackup.Checked == true && prevRadioButton != radioButtonBackup)
                {
                    DialogResult result = MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage1, "Backup"), AutomaticUSBBackup.Properties.Resources.Question,
                                         MessageBoxButtons.YesNo);
                    if (result.Equals(DialogResult.Yes))
                    {
                        if (!UpdateSettings())
                            return;
                        // The archive moves to a machine-named folder on the program drive, and
                        // UpdateForm then shows the new path.
                        Settings.current.DirToBackupTo = Settings.AppDrive() + Environment.MachineName + "_BackupUSBArchive" + "\\";

                        MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage2, "Backup", Settings.current.DirToBackupTo));

                        UpdateForm();

                        FileUtils.CreateTree(treeViewFileBrowser, true, showUSB);
                        FileUtils.CreateTree(threeStateTreeViewArchiveBrowser, false);

                        prevRadioButton = radioButtonBackup;
                    }
                    else
                    {
                        radioButtonSyncAuto.Checked = true;
                    }
                }
                // Restore is not confirmed. It only resets the destination and informs the user.
                if (radioButtonRestore.Checked == true && prevRadioButton != radioButtonRestore)
                {
                    Settings.current.DirToBackupTo = Settings.AppDrive() + Environment.MachineName + "_BackupUSBArchive" + "\\";

                    MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage3, Settings.current.DirToBackupTo));

                    prevRadioButton = radioButtonRestore;
                }
                if (radioButtonPrompt.Checked == true && prevRadioButton != radioButtonPrompt)
                {
                    MessageBox.Show(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage4);
                    prevRadioButton = radioButtonPrompt;
                }
            }

        }

        /// <summary>
        /// When checked, unlocks the location and type choices and then applies the drive-to-local
        /// limits. When unchecked, it prompts for the new action as the Sync handler does. A Sync
        /// destination becomes AppDrive() plus "SyncUSBArchive\", and declining re-checks Backup.
        /// </summary>
        private void radioButtonBackup_CheckedChanged(object sender, EventArgs e)
        {
            if (null == prevRadioButton)
                prevRadioButton = (RadioButton)sender;

            if (radioButtonBackup.Checked == true)
            {
            
                radioButtonBackupUSBDriveToLocal.Enabled = true;
                radioButtonBackupLocalFilesToUSB.Enabled = true;
                radioButtonIncremental.Enabled = true;
                radioButtonMirror.Enabled = true;
                radioButtonOverwriteAll.Enabled = true;
                radioButtonTimeStamped.Enabled = true;
                radioButtonNeverOverwrite.Enabled = true;
                radioButtonFreshArchive.Enabled = true;
                if (radioButtonBackupUSBDriveToLocal.Checked == true)
                {
                    // Inside this branch the location is known to be drive-to-local, so these
                    // three become disabled, as in
                    // radioButtonBackupUSBDriveToLocal_CheckedChanged.
                    radioButtonMirror.Enabled = (!(radioButtonBackupUSBDriveToLocal.Checked));
                    radioButtonNeverOverwrite.Enabled = (!(radioButtonBackupUSBDriveToLocal.Checked));
                    radioButtonFreshArchive.Enabled = (!(radioButtonBackupUSBDriveToLocal.Checked));

                    if (radioButtonBackupUSBDriveToLocal.Checked == true)
                    {
                        if (radioButtonMirror.Checked || radioButtonNeverOverwrite.Checked || radioButtonFreshArchive.Checked)
                        {
                            radioButtonIncremental.Checked = true;
                        }
                    }
                }
            }
            else
            {
                if (radioButtonSyncAuto.Checked == true && prevRadioButton != radioButtonSyncAuto)
                {
                    DialogResult result = MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage1, "Sync"), AutomaticUSBBackup.Properties.Resources.Question,
                                         MessageBoxButtons.YesNo);
                    if (result.Equals(DialogResult.Yes))
                    {
                        if (!UpdateSettings())
                            return;
                        Settings.current.DirToBackupTo = Settings.AppDrive() +  "SyncUSBArchive" + "\\";

                        MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage2, "Sync", Settings.current.DirToBackupTo));

                        UpdateForm();

                        FileUtils.CreateTree(treeViewFileBrowser, true, showUSB);
                        FileUtils.CreateTree(threeStateTreeViewArchiveBrowser, false);

                        prevRadioButton = radioButtonSyncAuto;
                    }
                    else
                    {
                        radioButtonBackup.Checked = true;
                    }
                }
                if (radioButtonRestore.Checked == true && prevRadioButton != radioButtonRestore)
                {
                    MessageBox.Show(string.Format(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage3, Settings.current.DirToBackupTo));

                    prevRadioButton = radioButtonRestore;
                }
                if (radioButtonPrompt.Checked == true && prevRadioButton != radioButtonPrompt)
                {
                    MessageBox.Show(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage4);
                    prevRadioButton = radioButtonPrompt;
                }
            }
        }

        /// <summary>
        /// When checked, selects Incremental and locks every location and type choice, leaving the
        /// location as it was. When unchecked, accepting Backup keeps the current destination
        /// instead of resetting it. Declining Backup or Sync re-checks Restore.
        /// </summary>
        private void radioButtonRestore_CheckedChanged(object sender, EventArgs e)
        {
            if (null == prevRadioButton)
                prevRadioButton = (RadioButton)sender;

            if (radioButtonRestore.Checked == true)
            {
              
                radioButtonBackupLocalFilesToUSB.Enabled = false;
                radioButtonIncremental.Checked = true;
                radioButtonBackupUSBDriveToLocal.Enabled = false;
                radioButtonIncremental.Enabled = false;
                radioButtonMirror.Enabled = false;
                radioButtonOverwriteAll.Enabled = false;
                radioButtonTimeStamped.Enabled = false;
                radioButtonNeverOverwrite.Enabled = false;
                radioButtonFreshArchive.Enabled = false;

            }
            else
            {
                if (radioButtonBackup.Checked == true && prevRadioButton != radioButtonBackup)
                {
                    DialogResult result = MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage1, "Backup"), AutomaticUSBBackup.Properties.Resources.Question,
                                         MessageBoxButtons.YesNo);
                    if (result.Equals(DialogResult.Yes))
                    {
                        if (!UpdateSettings())
                            return;
                        MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage2, "Backup", Settings.current.DirToBackupTo));

                        UpdateForm();

                        FileUtils.CreateTree(treeViewFileBrowser, true, showUSB);
                        FileUtils.CreateTree(threeStateTreeViewArchiveBrowser, false);

                        prevRadioButton = radioButtonBackup;
                    }
                    else
                    {
                        radioButtonRestore.Checked = true;
                    }
                }
                if (radioButtonSyncAuto.Checked == true && prevRadioButton != radioButtonSyncAuto)
                {

                    DialogResult result = MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage1, "Sync"), AutomaticUSBBackup.Properties.Resources.Question,
                                         MessageBoxButtons.YesNo);
                    if (result.Equals(DialogResult.Yes))
                    {
                        if (!UpdateSettings())
                            return;
                        Settings.current.DirToBackupTo = Settings.AppDrive()  + "SyncUSBArchive" + "\\";

                        MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage2, "Sync", Settings.current.DirToBackupTo));

                        UpdateForm();

                        FileUtils.CreateTree(treeViewFileBrowser, true, showUSB);
                        FileUtils.CreateTree(threeStateTreeViewArchiveBrowser, false);

                        prevRadioButton = radioButtonSyncAuto;
                    }
                    else
                    {
                        radioButtonRestore.Checked = true;
                    }

                }

                if (radioButtonPrompt.Checked == true && prevRadioButton != radioButtonPrompt)
                {
                    MessageBox.Show(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage4);
                    prevRadioButton = radioButtonPrompt;

                }
            }
        }

        /// <summary>
        /// When checked, unlocks all location and type choices without the drive-to-local limits.
        /// When unchecked, it prompts like the other handlers, and declining Backup or Sync
        /// re-checks Prompt.
        /// </summary>
        private void radioButtonPrompt_CheckedChanged(object sender, EventArgs e)
        {
            if (null == prevRadioButton)
                prevRadioButton = (RadioButton)sender;

            if (radioButtonPrompt.Checked == true)
            {
                radioButtonBackupUSBDriveToLocal.Enabled = true;
                radioButtonBackupLocalFilesToUSB.Enabled = true;
                radioButtonIncremental.Enabled = true;
                radioButtonMirror.Enabled = true;
                radioButtonOverwriteAll.Enabled = true;
                radioButtonTimeStamped.Enabled = true;
                radioButtonNeverOverwrite.Enabled = true;
                radioButtonFreshArchive.Enabled = true;
            }
            else
            {
                if (radioButtonBackup.Checked == true && prevRadioButton != radioButtonBackup)
                {
                    DialogResult result = MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage1, "Backup"), AutomaticUSBBackup.Properties.Resources.Question,
                                         MessageBoxButtons.YesNo);
                    if (result.Equals(DialogResult.Yes))
                    {
                        if (!UpdateSettings())
                            return;
                        Settings.current.DirToBackupTo = Settings.AppDrive() + Environment.MachineName + "_BackupUSBArchive" + "\\";

                        MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage2, "Backup", Settings.current.DirToBackupTo));

                        UpdateForm();

                        FileUtils.CreateTree(treeViewFileBrowser, true, showUSB);
                        FileUtils.CreateTree(threeStateTreeViewArchiveBrowser, false);

                        prevRadioButton = radioButtonBackup;
                    }
                    else
                    {
                        radioButtonPrompt.Checked = true;
                    }
                }
                if (radioButtonSyncAuto.Checked == true && prevRadioButton != radioButtonSyncAuto)
                {

                    DialogResult result = MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage1, "Sync"), AutomaticUSBBackup.Properties.Resources.Question,
                                         MessageBoxButtons.YesNo);
                    if (result.Equals(DialogResult.Yes))
                    {
                        if (!UpdateSettings())
                            return;
                        Settings.current.DirToBackupTo = Settings.AppDrive()  + "SyncUSBArchive" + "\\";

                        MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage2, "Sync", Settings.current.DirToBackupTo));

                        UpdateForm();

                        FileUtils.CreateTree(treeViewFileBrowser, true, showUSB);
                        FileUtils.CreateTree(threeStateTreeViewArchiveBrowser, false);

                        prevRadioButton = radioButtonSyncAuto;
                    }
                    else
                    {
                        radioButtonPrompt.Checked = true;
                    }


                }
                if (radioButtonRestore.Checked == true && prevRadioButton != radioButtonRestore)
                {
                    Settings.current.DirToBackupTo = Settings.AppDrive() + Environment.MachineName + "_BackupUSBArchive" + "\\";

                    MessageBox.Show(String.Format(AutomaticUSBBackup.Properties.Resources.ActionChangeMessage3, Settings.current.DirToBackupTo));

                    prevRadioButton = radioButtonRestore;

                }
            }
        }

        /// <summary>
        /// Maps the licence to feature switches. Standard disables sync, drive-to-local, hidden
        /// mode, zip, system and network display, realtime and the USB node. Commercial enables all
        /// but the sync controls and realtime. The realtime licence also allows realtime. Any other
        /// value, trial and syncpro included, enables everything.
        /// </summary>
        public void SetVersionDisplay()
        {

            this.Text = Settings.CreateMyTitle();

            // Register.main.Version is called twice with the same arguments, once for each switch.
            switch (Register.main.Version(false, Application.ProductVersion))
            {
                case Register.main.versiontype.standard:
                    this.buttonSynch.Enabled = false;
                    this.radioButtonBackupUSBDriveToLocal.Enabled = false;
                    this.radioButtonSyncAuto.Enabled = false;
                    this.checkBoxDisableSyncWarning.Enabled = false;
                    this.checkBoxHiddenMode.Enabled = false;
                    this.checkBoxUseZip.Enabled = false;
                    this.checkBoxDispalySystemFiles.Enabled = false;
                    this.checkBoxDisplayNetwork.Enabled = false;
                    this.checkBoxRealtime.Enabled = false;
                    showUSB = false;
                    break;
                case Register.main.versiontype.commercial:
                    this.buttonSynch.Enabled = false;
                    this.radioButtonBackupUSBDriveToLocal.Enabled = true;
                    this.radioButtonSyncAuto.Enabled = false;
                    this.checkBoxDisableSyncWarning.Enabled = false;
                    this.checkBoxHiddenMode.Enabled = true;
                    this.checkBoxUseZip.Enabled = true;
                    this.checkBoxDispalySystemFiles.Enabled = true;
                    this.checkBoxDisplayNetwork.Enabled = true;
                    this.checkBoxRealtime.Enabled = false;
                    showUSB = true;
                    break;
                case Register.main.versiontype.realtime:
                    this.buttonSynch.Enabled = false;
                    this.radioButtonBackupUSBDriveToLocal.Enabled = true;
                    this.radioButtonSyncAuto.Enabled = false;
                    this.checkBoxDisableSyncWarning.Enabled = false;
                    this.checkBoxHiddenMode.Enabled = true;
                    this.checkBoxUseZip.Enabled = true;
                    this.checkBoxDispalySystemFiles.Enabled = true;
                    this.checkBoxDisplayNetwork.Enabled = true;
                    this.checkBoxRealtime.Enabled = true;
                    showUSB = true;
                    break;
                default:
                    this.buttonSynch.Enabled = true;
                    this.radioButtonBackupUSBDriveToLocal.Enabled = true;
                    this.radioButtonSyncAuto.Enabled = true;
                    this.checkBoxDisableSyncWarning.Enabled = true;
                    this.checkBoxHiddenMode.Enabled = true;
                    this.checkBoxUseZip.Enabled = true;
                    this.checkBoxDispalySystemFiles.Enabled = true;
                    this.checkBoxDisplayNetwork.Enabled = true;
                    this.checkBoxRealtime.Enabled = true;
                    showUSB = true;
                    break;
            }

            labelSoftwareName.Text = this.Text;
            // The second switch only writes the licence label. A trial shows the date
            // TRIAL_LENGTH_DAYS after Register.main.TrialDate.
            switch (Register.main.Version(false, Application.ProductVersion.ToString()))
            {
                case Register.main.versiontype.trial:
                    labelLicense.Text = AutomaticUSBBackup.Properties.Resources.LicenseType + AutomaticUSBBackup.Properties.Resources.Trial + " - " +
                                        AutomaticUSBBackup.Properties.Resources.TrialExpiresOn +
                                        Register.main.TrialDate(false).AddDays(Register.main.TRIAL_LENGTH_DAYS).ToLongDateString();
                    break;
                case Register.main.versiontype.standard:
                    labelLicense.Text = AutomaticUSBBackup.Properties.Resources.LicenseType + AutomaticUSBBackup.Properties.Resources.Standard;
                    break;
                case Register.main.versiontype.commercial:
                    labelLicense.Text = AutomaticUSBBackup.Properties.Resources.LicenseType + AutomaticUSBBackup.Properties.Resources.Professional;
                    break;
                case Register.main.versiontype.realtime:
                    labelLicense.Text = AutomaticUSBBackup.Properties.Resources.LicenseType + AutomaticUSBBackup.Properties.Resources.Realtime;
                    break;
                case Register.main.versiontype.syncpro:
                    labelLicense.Text = AutomaticUSBBackup.Properties.Resources.LicenseType + AutomaticUSBBackup.Properties.Resources.BackupSync;
                    break;
            }
        }

        /// <summary>
        /// After Upgrade returns, the licence is read again, so newly unlocked features appear
        /// without a restart.
        /// </summary>
        private void btnRegister_Click(object sender, EventArgs e)
        {
             
           Register.main.Upgrade(false,Application.ProductVersion,"");
           SetVersionDisplay();

        }

        private void linkLabel3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://www.maker.example");
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://www.product.example");
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("mailto:support@maker.example");
        }

        /// <summary>
        /// Both view items set checkBoxAdvanced, whose handler switches the view unless the form is
        /// locked. They then restore and show the window.
        /// </summary>
        private void toolStripMenuItemStandard_Click(object sender, EventArgs e)
        {
            checkBoxAdvanced.Checked = false;
            this.WindowState = FormWindowState.Normal;
            this.Show();
        }

        private void toolStripMenuItemAdvanced_Click(object sender, EventArgs e)
        {
            checkBoxAdvanced.Checked = true;
            this.WindowState = FormWindowState.Normal;
            this.Show();
        }

        /// <summary>
        /// Stops a running action when the item reads Stop, and otherwise closes with the usual
        /// confirmation.
        /// </summary>
        private void toolStripMenuItemQuit_Click(object sender, EventArgs e)
        {
            if (toolStripMenuItemQuit.Text == "Stop")
            {
                this.stopAction();
            }
            else
            {
                Close();
            }
        }

        private void FormMain_ResizeEnd(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A minimized window leaves the taskbar and stays reachable from the tray icon.
        /// </summary>
        private void FormMain_Resize(object sender, EventArgs e)
        {
            this.ShowInTaskbar = !(WindowState == FormWindowState.Minimized);
        }

        /// <summary>
        /// Swaps the tray icon every 1000 ms while timer1 is on. An icon that is neither entry is
        /// left alone.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
           if (notifyIcon1.Icon == icons[0])
            {
                notifyIcon1.Icon = icons[1];
            }
            else if (notifyIcon1.Icon == icons[1])
            {
                notifyIcon1.Icon = icons[0];
            }
            
        }

        /// <summary>
        /// Wired to Click. It copies the settings and refreshes the form, which also shows or hides
        /// the safety precaution label.
        /// </summary>
        private void checkBoxDisableDeletedProtection_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.UpdateSettings())
                return;
            UpdateForm();
        }

        /// <summary>
        /// TimeStamped cannot be used with realtime, so it is replaced by Incremental and disabled.
        /// The completion group is disabled because ThreadDone repeats a realtime action instead of
        /// ending it.
        /// </summary>
        private void checkBoxRealtime_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxRealtime.Checked)
            {
                if (radioButtonTimeStamped.Checked)
                {
                    radioButtonIncremental.Checked = true;
                }
                radioButtonTimeStamped.Enabled = false;
                groupBoxCompleteAction.Enabled = false;
            }
            else
            {
                radioButtonTimeStamped.Enabled = true ;
                groupBoxCompleteAction.Enabled = true;
            }
        }

        /// <summary>
        /// Applies the drive-to-local limits only while Backup is the selected action.
        /// </summary>
        private void radioButtonBackupUSBDriveToLocal_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonBackup.Checked == true)
            {
                radioButtonMirror.Enabled = (!(radioButtonBackupUSBDriveToLocal.Checked));
                radioButtonNeverOverwrite.Enabled = (!(radioButtonBackupUSBDriveToLocal.Checked));
                radioButtonFreshArchive.Enabled = (!(radioButtonBackupUSBDriveToLocal.Checked));

                if (radioButtonBackupUSBDriveToLocal.Checked == true)
                {
                    if (radioButtonMirror.Checked || radioButtonNeverOverwrite.Checked || radioButtonFreshArchive.Checked)
                    {
                        radioButtonIncremental.Checked = true;
                    }
                }
            }
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.WindowState = FormWindowState.Normal;
            this.Show(); 
        }

        /// <summary>
        /// Every 500 ms, if _appDrive is set and no longer exists, the form closes without
        /// confirmation. This happens only while Quit is enabled, which PrepareFormForAction
        /// prevents during an action.
        /// </summary>
        private void unplugTimer_Tick(object sender, EventArgs e)
        {
            if (Settings._appDrive != "" && !System.IO.Directory.Exists(Settings._appDrive) && buttonQuit.Enabled)
            {
                skipCloseWarning = true;
                Close();
            }
        }

        /// <summary>
        /// Disposes the designer container, which holds the tray icon, menu, timers and image list
        /// created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout, with most text and positions applied from the form's resources.
        /// Defaults set here, such as Incremental, local-to-USB, close after action, a 3 second
        /// delay and a 128 MB recycle size, are replaced by UpdateForm at load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.tabControlAdvanced = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.labelCurrentSafetyPrecautionFileName = new System.Windows.Forms.TextBox();
            this.labelCurrentFile2 = new System.Windows.Forms.TextBox();
            this.labelCurrentSafetyPrecautionFile = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.labelFilesCopiedAdv = new System.Windows.Forms.Label();
            this.labelFilesRemainingAdv = new System.Windows.Forms.Label();
            this.labelStatusAdvanced = new System.Windows.Forms.Label();
            this.labelAdvNumberOfFiles = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.progressBarFiles = new System.Windows.Forms.ProgressBar();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.treeViewFileBrowser = new ThreeStateTreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.labelNumberOfFilesAdvanced = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.labelArchiveSize = new System.Windows.Forms.Label();
            this.labelFreeSpace = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.buttonExploreArchive = new System.Windows.Forms.Button();
            this.buttonChangeBackupDir = new System.Windows.Forms.Button();
            this.textBoxDestination = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonRestoreSelected = new System.Windows.Forms.Button();
            this.threeStateTreeViewArchiveBrowser = new ThreeStateTreeView();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.checkBoxRealtime = new System.Windows.Forms.CheckBox();
            this.numericUpDownDelayTime = new System.Windows.Forms.NumericUpDown();
            this.groupBoxTypeOfBackup = new System.Windows.Forms.GroupBox();
            this.radioButtonIncremental = new System.Windows.Forms.RadioButton();
            this.radioButtonNeverOverwrite = new System.Windows.Forms.RadioButton();
            this.radioButtonMirror = new System.Windows.Forms.RadioButton();
            this.radioButtonTimeStamped = new System.Windows.Forms.RadioButton();
            this.radioButtonFreshArchive = new System.Windows.Forms.RadioButton();
            this.radioButtonOverwriteAll = new System.Windows.Forms.RadioButton();
            this.label20 = new System.Windows.Forms.Label();
            this.groupBoxCompleteAction = new System.Windows.Forms.GroupBox();
            this.radioButtonDoNothing = new System.Windows.Forms.RadioButton();
            this.radioButtonPromptComplete = new System.Windows.Forms.RadioButton();
            this.radioButtonCloseProgram = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonBackupUSBDriveToLocal = new System.Windows.Forms.RadioButton();
            this.radioButtonBackupLocalFilesToUSB = new System.Windows.Forms.RadioButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.radioButtonSyncAuto = new System.Windows.Forms.RadioButton();
            this.radioButtonPrompt = new System.Windows.Forms.RadioButton();
            this.radioButtonRestore = new System.Windows.Forms.RadioButton();
            this.radioButtonBackup = new System.Windows.Forms.RadioButton();
            this.checkBoxDelayOperation = new System.Windows.Forms.CheckBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.checkBoxDisableDeletedProtection = new System.Windows.Forms.CheckBox();
            this.checkBoxDisableDiskInsert = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBoxDisplayNetwork = new System.Windows.Forms.CheckBox();
            this.cbPromptWhenDeleteFilesDir = new System.Windows.Forms.CheckBox();
            this.checkBoxDispalySystemFiles = new System.Windows.Forms.CheckBox();
            this.checkBoxDisableAdvancedMode = new System.Windows.Forms.CheckBox();
            this.checkBoxDoDeleteDuringBackup = new System.Windows.Forms.CheckBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.groupBoxCommercial = new System.Windows.Forms.GroupBox();
            this.checkBoxBorder = new System.Windows.Forms.CheckBox();
            this.panelBackgroundColor = new System.Windows.Forms.Panel();
            this.panelTextColor = new System.Windows.Forms.Panel();
            this.buttonBackgroundColor = new System.Windows.Forms.Button();
            this.buttonTextColor = new System.Windows.Forms.Button();
            this.checkBoxUseCustomColors = new System.Windows.Forms.CheckBox();
            this.numericUpDownRecycleSize = new System.Windows.Forms.NumericUpDown();
            this.checkBoxDisableAutoplay = new System.Windows.Forms.CheckBox();
            this.buttonDeletedBrowse = new System.Windows.Forms.Button();
            this.buttonRecycleChangeDir = new System.Windows.Forms.Button();
            this.label19 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.textBoxRecycleDir = new System.Windows.Forms.TextBox();
            this.checkBoxHiddenMode = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableLogging = new System.Windows.Forms.CheckBox();
            this.checkBoxUseZip = new System.Windows.Forms.CheckBox();
            this.checkBoxcheckIfItemToBackupDoesNotExist = new System.Windows.Forms.CheckBox();
            this.checkBoxRestoreWarning = new System.Windows.Forms.CheckBox();
            this.checkBoxDisableSyncWarning = new System.Windows.Forms.CheckBox();
            this.checkBoxDisableRestore = new System.Windows.Forms.CheckBox();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.listBoxReport = new System.Windows.Forms.ListBox();
            this.label24 = new System.Windows.Forms.Label();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.linkLabel3 = new System.Windows.Forms.LinkLabel();
            this.labelLicense = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.btnRegister = new System.Windows.Forms.Button();
            this.buttonOnlineSupport = new System.Windows.Forms.Button();
            this.buttonCheckForUpdates = new System.Windows.Forms.Button();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.labelSoftwareName = new System.Windows.Forms.Label();
            this.buttonBackup = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.buttonQuit = new System.Windows.Forms.Button();
            this.checkBoxAdvanced = new System.Windows.Forms.CheckBox();
            this.buttonRestore = new System.Windows.Forms.Button();
            this.buttonSaveConfig = new System.Windows.Forms.Button();
            this.buttonLoadConfig = new System.Windows.Forms.Button();
            this.groupBoxSettings = new System.Windows.Forms.GroupBox();
            this.buttonSynch = new System.Windows.Forms.Button();
            this.panelMain = new System.Windows.Forms.Panel();
            this.label9 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.progressBarFilesAuto = new System.Windows.Forms.ProgressBar();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labelRealtime = new System.Windows.Forms.Label();
            this.pictureBoxRealtime = new System.Windows.Forms.PictureBox();
            this.labelStatus = new System.Windows.Forms.Label();
            this.pictureBoxStatus = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.labelCurrentFile = new System.Windows.Forms.Label();
            this.labelFilesCopied = new System.Windows.Forms.Label();
            this.labelFilesRemaining = new System.Windows.Forms.Label();
            this.labelErrorOccurred = new System.Windows.Forms.Label();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemStandard = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAdvanced = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemQuit = new System.Windows.Forms.ToolStripMenuItem();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.unplugTimer = new System.Windows.Forms.Timer(this.components);
            this.tabControlAdvanced.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tabPage2.SuspendLayout();
            this.tabPage6.SuspendLayout();
            this.tabPage7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDelayTime)).BeginInit();
            this.groupBoxTypeOfBackup.SuspendLayout();
            this.groupBoxCompleteAction.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.groupBoxCommercial.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRecycleSize)).BeginInit();
            this.tabPage4.SuspendLayout();
            this.tabPage5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.groupBoxSettings.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRealtime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStatus)).BeginInit();
            this.panel1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControlAdvanced
            // 
            this.tabControlAdvanced.Controls.Add(this.tabPage1);
            this.tabControlAdvanced.Controls.Add(this.tabPage2);
            this.tabControlAdvanced.Controls.Add(this.tabPage6);
            this.tabControlAdvanced.Controls.Add(this.tabPage7);
            this.tabControlAdvanced.Controls.Add(this.tabPage3);
            this.tabControlAdvanced.Controls.Add(this.tabPage4);
            this.tabControlAdvanced.Controls.Add(this.tabPage5);
            resources.ApplyResources(this.tabControlAdvanced, "tabControlAdvanced");
            this.tabControlAdvanced.Multiline = true;
            this.tabControlAdvanced.Name = "tabControlAdvanced";
            this.tabControlAdvanced.SelectedIndex = 0;
            this.tabControlAdvanced.SelectedIndexChanged += new System.EventHandler(this.tabControlAdvanced_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.White;
            this.tabPage1.Controls.Add(this.labelCurrentSafetyPrecautionFileName);
            this.tabPage1.Controls.Add(this.labelCurrentFile2);
            this.tabPage1.Controls.Add(this.labelCurrentSafetyPrecautionFile);
            this.tabPage1.Controls.Add(this.label4);
            this.tabPage1.Controls.Add(this.label22);
            this.tabPage1.Controls.Add(this.label21);
            this.tabPage1.Controls.Add(this.labelFilesCopiedAdv);
            this.tabPage1.Controls.Add(this.labelFilesRemainingAdv);
            this.tabPage1.Controls.Add(this.labelStatusAdvanced);
            this.tabPage1.Controls.Add(this.labelAdvNumberOfFiles);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.progressBarFiles);
            this.tabPage1.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // labelCurrentSafetyPrecautionFileName
            // 
            this.labelCurrentSafetyPrecautionFileName.BackColor = System.Drawing.Color.White;
            this.labelCurrentSafetyPrecautionFileName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.labelCurrentSafetyPrecautionFileName, "labelCurrentSafetyPrecautionFileName");
            this.labelCurrentSafetyPrecautionFileName.Name = "labelCurrentSafetyPrecautionFileName";
            this.labelCurrentSafetyPrecautionFileName.ReadOnly = true;
            // 
            // labelCurrentFile2
            // 
            this.labelCurrentFile2.BackColor = System.Drawing.Color.White;
            this.labelCurrentFile2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.labelCurrentFile2, "labelCurrentFile2");
            this.labelCurrentFile2.Name = "labelCurrentFile2";
            this.labelCurrentFile2.ReadOnly = true;
            // 
            // labelCurrentSafetyPrecautionFile
            // 
            resources.ApplyResources(this.labelCurrentSafetyPrecautionFile, "labelCurrentSafetyPrecautionFile");
            this.labelCurrentSafetyPrecautionFile.Name = "labelCurrentSafetyPrecautionFile";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // labelFilesCopiedAdv
            // 
            resources.ApplyResources(this.labelFilesCopiedAdv, "labelFilesCopiedAdv");
            this.labelFilesCopiedAdv.BackColor = System.Drawing.Color.White;
            this.labelFilesCopiedAdv.Name = "labelFilesCopiedAdv";
            // 
            // labelFilesRemainingAdv
            // 
            resources.ApplyResources(this.labelFilesRemainingAdv, "labelFilesRemainingAdv");
            this.labelFilesRemainingAdv.BackColor = System.Drawing.Color.White;
            this.labelFilesRemainingAdv.Name = "labelFilesRemainingAdv";
            // 
            // labelStatusAdvanced
            // 
            resources.ApplyResources(this.labelStatusAdvanced, "labelStatusAdvanced");
            this.labelStatusAdvanced.BackColor = System.Drawing.Color.White;
            this.labelStatusAdvanced.Name = "labelStatusAdvanced";
            // 
            // labelAdvNumberOfFiles
            // 
            resources.ApplyResources(this.labelAdvNumberOfFiles, "labelAdvNumberOfFiles");
            this.labelAdvNumberOfFiles.Name = "labelAdvNumberOfFiles";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // progressBarFiles
            // 
            resources.ApplyResources(this.progressBarFiles, "progressBarFiles");
            this.progressBarFiles.Name = "progressBarFiles";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.Image = AutomaticUSBBackup.Properties.Resources.status_images1;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.Color.White;
            this.tabPage2.Controls.Add(this.treeViewFileBrowser);
            this.tabPage2.Controls.Add(this.labelNumberOfFilesAdvanced);
            this.tabPage2.Controls.Add(this.label17);
            this.tabPage2.Controls.Add(this.labelArchiveSize);
            this.tabPage2.Controls.Add(this.labelFreeSpace);
            this.tabPage2.Controls.Add(this.label13);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            // 
            // treeViewFileBrowser
            // 
            this.treeViewFileBrowser.CheckBoxes = true;
            resources.ApplyResources(this.treeViewFileBrowser, "treeViewFileBrowser");
            this.treeViewFileBrowser.ImageList = this.imageList1;
            this.treeViewFileBrowser.Name = "treeViewFileBrowser";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Select_Folders_image4.jpg");
            this.imageList1.Images.SetKeyName(1, "desktop16.png");
            this.imageList1.Images.SetKeyName(2, "docs16.png");
            this.imageList1.Images.SetKeyName(3, "man16.png");
            this.imageList1.Images.SetKeyName(4, "2.ico");
            this.imageList1.Images.SetKeyName(5, "shell32.163.ico");
            this.imageList1.Images.SetKeyName(6, "shell32.016.ico");
            this.imageList1.Images.SetKeyName(7, "imageres.60.ico");
            this.imageList1.Images.SetKeyName(8, "120px-Usbdrive_icon.ico");
            // 
            // labelNumberOfFilesAdvanced
            // 
            resources.ApplyResources(this.labelNumberOfFilesAdvanced, "labelNumberOfFilesAdvanced");
            this.labelNumberOfFilesAdvanced.Name = "labelNumberOfFilesAdvanced";
            this.labelNumberOfFilesAdvanced.Click += new System.EventHandler(this.labelNumberOfFilesAdvanced_Click);
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // labelArchiveSize
            // 
            resources.ApplyResources(this.labelArchiveSize, "labelArchiveSize");
            this.labelArchiveSize.Name = "labelArchiveSize";
            // 
            // labelFreeSpace
            // 
            resources.ApplyResources(this.labelFreeSpace, "labelFreeSpace");
            this.labelFreeSpace.Name = "labelFreeSpace";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // tabPage6
            // 
            this.tabPage6.BackColor = System.Drawing.Color.White;
            this.tabPage6.Controls.Add(this.buttonExploreArchive);
            this.tabPage6.Controls.Add(this.buttonChangeBackupDir);
            this.tabPage6.Controls.Add(this.textBoxDestination);
            this.tabPage6.Controls.Add(this.label1);
            this.tabPage6.Controls.Add(this.buttonRestoreSelected);
            this.tabPage6.Controls.Add(this.threeStateTreeViewArchiveBrowser);
            resources.ApplyResources(this.tabPage6, "tabPage6");
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // buttonExploreArchive
            // 
            resources.ApplyResources(this.buttonExploreArchive, "buttonExploreArchive");
            this.buttonExploreArchive.Name = "buttonExploreArchive";
            this.buttonExploreArchive.UseVisualStyleBackColor = true;
            this.buttonExploreArchive.Click += new System.EventHandler(this.buttonExploreArchive_Click);
            // 
            // buttonChangeBackupDir
            // 
            resources.ApplyResources(this.buttonChangeBackupDir, "buttonChangeBackupDir");
            this.buttonChangeBackupDir.Name = "buttonChangeBackupDir";
            this.buttonChangeBackupDir.UseVisualStyleBackColor = true;
            this.buttonChangeBackupDir.Click += new System.EventHandler(this.buttonChangeBackupDir_Click);
            // 
            // textBoxDestination
            // 
            this.textBoxDestination.AllowDrop = true;
            resources.ApplyResources(this.textBoxDestination, "textBoxDestination");
            this.textBoxDestination.Name = "textBoxDestination";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // buttonRestoreSelected
            // 
            resources.ApplyResources(this.buttonRestoreSelected, "buttonRestoreSelected");
            this.buttonRestoreSelected.Name = "buttonRestoreSelected";
            this.buttonRestoreSelected.UseVisualStyleBackColor = true;
            this.buttonRestoreSelected.Click += new System.EventHandler(this.buttonRestoreSelected_Click);
            // 
            // threeStateTreeViewArchiveBrowser
            // 
            this.threeStateTreeViewArchiveBrowser.CheckBoxes = true;
            resources.ApplyResources(this.threeStateTreeViewArchiveBrowser, "threeStateTreeViewArchiveBrowser");
            this.threeStateTreeViewArchiveBrowser.ImageList = this.imageList1;
            this.threeStateTreeViewArchiveBrowser.Name = "threeStateTreeViewArchiveBrowser";
            // 
            // tabPage7
            // 
            this.tabPage7.BackColor = System.Drawing.Color.White;
            this.tabPage7.Controls.Add(this.checkBoxRealtime);
            this.tabPage7.Controls.Add(this.numericUpDownDelayTime);
            this.tabPage7.Controls.Add(this.groupBoxTypeOfBackup);
            this.tabPage7.Controls.Add(this.label20);
            this.tabPage7.Controls.Add(this.groupBoxCompleteAction);
            this.tabPage7.Controls.Add(this.groupBox1);
            this.tabPage7.Controls.Add(this.groupBox3);
            this.tabPage7.Controls.Add(this.checkBoxDelayOperation);
            resources.ApplyResources(this.tabPage7, "tabPage7");
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // checkBoxRealtime
            // 
            resources.ApplyResources(this.checkBoxRealtime, "checkBoxRealtime");
            this.checkBoxRealtime.Name = "checkBoxRealtime";
            this.checkBoxRealtime.UseVisualStyleBackColor = true;
            this.checkBoxRealtime.CheckedChanged += new System.EventHandler(this.checkBoxRealtime_CheckedChanged);
            // 
            // numericUpDownDelayTime
            // 
            resources.ApplyResources(this.numericUpDownDelayTime, "numericUpDownDelayTime");
            this.numericUpDownDelayTime.Name = "numericUpDownDelayTime";
            this.numericUpDownDelayTime.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // groupBoxTypeOfBackup
            // 
            this.groupBoxTypeOfBackup.Controls.Add(this.radioButtonIncremental);
            this.groupBoxTypeOfBackup.Controls.Add(this.radioButtonNeverOverwrite);
            this.groupBoxTypeOfBackup.Controls.Add(this.radioButtonMirror);
            this.groupBoxTypeOfBackup.Controls.Add(this.radioButtonTimeStamped);
            this.groupBoxTypeOfBackup.Controls.Add(this.radioButtonFreshArchive);
            this.groupBoxTypeOfBackup.Controls.Add(this.radioButtonOverwriteAll);
            resources.ApplyResources(this.groupBoxTypeOfBackup, "groupBoxTypeOfBackup");
            this.groupBoxTypeOfBackup.Name = "groupBoxTypeOfBackup";
            this.groupBoxTypeOfBackup.TabStop = false;
            // 
            // radioButtonIncremental
            // 
            resources.ApplyResources(this.radioButtonIncremental, "radioButtonIncremental");
            this.radioButtonIncremental.Checked = true;
            this.radioButtonIncremental.Name = "radioButtonIncremental";
            this.radioButtonIncremental.TabStop = true;
            this.radioButtonIncremental.UseVisualStyleBackColor = true;
            // 
            // radioButtonNeverOverwrite
            // 
            resources.ApplyResources(this.radioButtonNeverOverwrite, "radioButtonNeverOverwrite");
            this.radioButtonNeverOverwrite.Name = "radioButtonNeverOverwrite";
            this.radioButtonNeverOverwrite.UseVisualStyleBackColor = true;
            // 
            // radioButtonMirror
            // 
            resources.ApplyResources(this.radioButtonMirror, "radioButtonMirror");
            this.radioButtonMirror.Name = "radioButtonMirror";
            this.radioButtonMirror.UseVisualStyleBackColor = true;
            // 
            // radioButtonTimeStamped
            // 
            resources.ApplyResources(this.radioButtonTimeStamped, "radioButtonTimeStamped");
            this.radioButtonTimeStamped.Name = "radioButtonTimeStamped";
            this.radioButtonTimeStamped.UseVisualStyleBackColor = true;
            // 
            // radioButtonFreshArchive
            // 
            resources.ApplyResources(this.radioButtonFreshArchive, "radioButtonFreshArchive");
            this.radioButtonFreshArchive.Name = "radioButtonFreshArchive";
            this.radioButtonFreshArchive.UseVisualStyleBackColor = true;
            // 
            // radioButtonOverwriteAll
            // 
            resources.ApplyResources(this.radioButtonOverwriteAll, "radioButtonOverwriteAll");
            this.radioButtonOverwriteAll.Name = "radioButtonOverwriteAll";
            this.radioButtonOverwriteAll.UseVisualStyleBackColor = true;
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // groupBoxCompleteAction
            // 
            this.groupBoxCompleteAction.Controls.Add(this.radioButtonDoNothing);
            this.groupBoxCompleteAction.Controls.Add(this.radioButtonPromptComplete);
            this.groupBoxCompleteAction.Controls.Add(this.radioButtonCloseProgram);
            resources.ApplyResources(this.groupBoxCompleteAction, "groupBoxCompleteAction");
            this.groupBoxCompleteAction.Name = "groupBoxCompleteAction";
            this.groupBoxCompleteAction.TabStop = false;
            // 
            // radioButtonDoNothing
            // 
            resources.ApplyResources(this.radioButtonDoNothing, "radioButtonDoNothing");
            this.radioButtonDoNothing.Name = "radioButtonDoNothing";
            this.radioButtonDoNothing.UseVisualStyleBackColor = true;
            // 
            // radioButtonPromptComplete
            // 
            resources.ApplyResources(this.radioButtonPromptComplete, "radioButtonPromptComplete");
            this.radioButtonPromptComplete.Name = "radioButtonPromptComplete";
            this.radioButtonPromptComplete.UseVisualStyleBackColor = true;
            // 
            // radioButtonCloseProgram
            // 
            resources.ApplyResources(this.radioButtonCloseProgram, "radioButtonCloseProgram");
            this.radioButtonCloseProgram.Checked = true;
            this.radioButtonCloseProgram.Name = "radioButtonCloseProgram";
            this.radioButtonCloseProgram.TabStop = true;
            this.radioButtonCloseProgram.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButtonBackupUSBDriveToLocal);
            this.groupBox1.Controls.Add(this.radioButtonBackupLocalFilesToUSB);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // radioButtonBackupUSBDriveToLocal
            // 
            resources.ApplyResources(this.radioButtonBackupUSBDriveToLocal, "radioButtonBackupUSBDriveToLocal");
            this.radioButtonBackupUSBDriveToLocal.Name = "radioButtonBackupUSBDriveToLocal";
            this.radioButtonBackupUSBDriveToLocal.UseVisualStyleBackColor = true;
            this.radioButtonBackupUSBDriveToLocal.CheckedChanged += new System.EventHandler(this.radioButtonBackupUSBDriveToLocal_CheckedChanged);
            // 
            // radioButtonBackupLocalFilesToUSB
            // 
            resources.ApplyResources(this.radioButtonBackupLocalFilesToUSB, "radioButtonBackupLocalFilesToUSB");
            this.radioButtonBackupLocalFilesToUSB.Checked = true;
            this.radioButtonBackupLocalFilesToUSB.Name = "radioButtonBackupLocalFilesToUSB";
            this.radioButtonBackupLocalFilesToUSB.TabStop = true;
            this.radioButtonBackupLocalFilesToUSB.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.radioButtonSyncAuto);
            this.groupBox3.Controls.Add(this.radioButtonPrompt);
            this.groupBox3.Controls.Add(this.radioButtonRestore);
            this.groupBox3.Controls.Add(this.radioButtonBackup);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // radioButtonSyncAuto
            // 
            resources.ApplyResources(this.radioButtonSyncAuto, "radioButtonSyncAuto");
            this.radioButtonSyncAuto.Name = "radioButtonSyncAuto";
            this.radioButtonSyncAuto.UseVisualStyleBackColor = true;
            this.radioButtonSyncAuto.CheckedChanged += new System.EventHandler(this.radioButtonSyncAuto_CheckedChanged);
            // 
            // radioButtonPrompt
            // 
            resources.ApplyResources(this.radioButtonPrompt, "radioButtonPrompt");
            this.radioButtonPrompt.Name = "radioButtonPrompt";
            this.radioButtonPrompt.UseVisualStyleBackColor = true;
            this.radioButtonPrompt.CheckedChanged += new System.EventHandler(this.radioButtonPrompt_CheckedChanged);
            // 
            // radioButtonRestore
            // 
            resources.ApplyResources(this.radioButtonRestore, "radioButtonRestore");
            this.radioButtonRestore.Name = "radioButtonRestore";
            this.radioButtonRestore.UseVisualStyleBackColor = true;
            this.radioButtonRestore.CheckedChanged += new System.EventHandler(this.radioButtonRestore_CheckedChanged);
            // 
            // radioButtonBackup
            // 
            resources.ApplyResources(this.radioButtonBackup, "radioButtonBackup");
            this.radioButtonBackup.Name = "radioButtonBackup";
            this.radioButtonBackup.UseVisualStyleBackColor = true;
            this.radioButtonBackup.CheckedChanged += new System.EventHandler(this.radioButtonBackup_CheckedChanged);
            // 
            // checkBoxDelayOperation
            // 
            resources.ApplyResources(this.checkBoxDelayOperation, "checkBoxDelayOperation");
            this.checkBoxDelayOperation.Checked = true;
            this.checkBoxDelayOperation.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDelayOperation.Name = "checkBoxDelayOperation";
            this.checkBoxDelayOperation.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.Color.White;
            this.tabPage3.Controls.Add(this.checkBoxDisableDeletedProtection);
            this.tabPage3.Controls.Add(this.checkBoxDisableDiskInsert);
            this.tabPage3.Controls.Add(this.label2);
            this.tabPage3.Controls.Add(this.checkBoxDisplayNetwork);
            this.tabPage3.Controls.Add(this.cbPromptWhenDeleteFilesDir);
            this.tabPage3.Controls.Add(this.checkBoxDispalySystemFiles);
            this.tabPage3.Controls.Add(this.checkBoxDisableAdvancedMode);
            this.tabPage3.Controls.Add(this.checkBoxDoDeleteDuringBackup);
            this.tabPage3.Controls.Add(this.textBoxPassword);
            this.tabPage3.Controls.Add(this.groupBoxCommercial);
            this.tabPage3.Controls.Add(this.checkBoxUseCustomColors);
            this.tabPage3.Controls.Add(this.numericUpDownRecycleSize);
            this.tabPage3.Controls.Add(this.checkBoxDisableAutoplay);
            this.tabPage3.Controls.Add(this.buttonDeletedBrowse);
            this.tabPage3.Controls.Add(this.buttonRecycleChangeDir);
            this.tabPage3.Controls.Add(this.label19);
            this.tabPage3.Controls.Add(this.label18);
            this.tabPage3.Controls.Add(this.textBoxRecycleDir);
            this.tabPage3.Controls.Add(this.checkBoxHiddenMode);
            this.tabPage3.Controls.Add(this.checkBoxEnableLogging);
            this.tabPage3.Controls.Add(this.checkBoxUseZip);
            this.tabPage3.Controls.Add(this.checkBoxcheckIfItemToBackupDoesNotExist);
            this.tabPage3.Controls.Add(this.checkBoxRestoreWarning);
            this.tabPage3.Controls.Add(this.checkBoxDisableSyncWarning);
            this.tabPage3.Controls.Add(this.checkBoxDisableRestore);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // checkBoxDisableDeletedProtection
            // 
            resources.ApplyResources(this.checkBoxDisableDeletedProtection, "checkBoxDisableDeletedProtection");
            this.checkBoxDisableDeletedProtection.Name = "checkBoxDisableDeletedProtection";
            this.checkBoxDisableDeletedProtection.UseVisualStyleBackColor = true;
            this.checkBoxDisableDeletedProtection.Click += new System.EventHandler(this.checkBoxDisableDeletedProtection_CheckedChanged);
            // 
            // checkBoxDisableDiskInsert
            // 
            resources.ApplyResources(this.checkBoxDisableDiskInsert, "checkBoxDisableDiskInsert");
            this.checkBoxDisableDiskInsert.Name = "checkBoxDisableDiskInsert";
            this.checkBoxDisableDiskInsert.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // checkBoxDisplayNetwork
            // 
            resources.ApplyResources(this.checkBoxDisplayNetwork, "checkBoxDisplayNetwork");
            this.checkBoxDisplayNetwork.Name = "checkBoxDisplayNetwork";
            this.checkBoxDisplayNetwork.UseVisualStyleBackColor = true;
            this.checkBoxDisplayNetwork.Click += new System.EventHandler(this.checkBoxDisplayNetwork_CheckedChanged);
            // 
            // cbPromptWhenDeleteFilesDir
            // 
            resources.ApplyResources(this.cbPromptWhenDeleteFilesDir, "cbPromptWhenDeleteFilesDir");
            this.cbPromptWhenDeleteFilesDir.Name = "cbPromptWhenDeleteFilesDir";
            this.cbPromptWhenDeleteFilesDir.UseVisualStyleBackColor = true;
            this.cbPromptWhenDeleteFilesDir.Click += new System.EventHandler(this.cbPromptWhenDeleteFilesDir_CheckedChanged);
            // 
            // checkBoxDispalySystemFiles
            // 
            resources.ApplyResources(this.checkBoxDispalySystemFiles, "checkBoxDispalySystemFiles");
            this.checkBoxDispalySystemFiles.Name = "checkBoxDispalySystemFiles";
            this.checkBoxDispalySystemFiles.UseVisualStyleBackColor = true;
            this.checkBoxDispalySystemFiles.Click += new System.EventHandler(this.checkBoxDispalySystemFiles_CheckedChanged);
            // 
            // checkBoxDisableAdvancedMode
            // 
            resources.ApplyResources(this.checkBoxDisableAdvancedMode, "checkBoxDisableAdvancedMode");
            this.checkBoxDisableAdvancedMode.Name = "checkBoxDisableAdvancedMode";
            this.checkBoxDisableAdvancedMode.UseVisualStyleBackColor = true;
            // 
            // checkBoxDoDeleteDuringBackup
            // 
            resources.ApplyResources(this.checkBoxDoDeleteDuringBackup, "checkBoxDoDeleteDuringBackup");
            this.checkBoxDoDeleteDuringBackup.Name = "checkBoxDoDeleteDuringBackup";
            this.checkBoxDoDeleteDuringBackup.UseVisualStyleBackColor = true;
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // groupBoxCommercial
            // 
            this.groupBoxCommercial.Controls.Add(this.checkBoxBorder);
            this.groupBoxCommercial.Controls.Add(this.panelBackgroundColor);
            this.groupBoxCommercial.Controls.Add(this.panelTextColor);
            this.groupBoxCommercial.Controls.Add(this.buttonBackgroundColor);
            this.groupBoxCommercial.Controls.Add(this.buttonTextColor);
            resources.ApplyResources(this.groupBoxCommercial, "groupBoxCommercial");
            this.groupBoxCommercial.Name = "groupBoxCommercial";
            this.groupBoxCommercial.TabStop = false;
            // 
            // checkBoxBorder
            // 
            resources.ApplyResources(this.checkBoxBorder, "checkBoxBorder");
            this.checkBoxBorder.Name = "checkBoxBorder";
            this.checkBoxBorder.UseVisualStyleBackColor = true;
            this.checkBoxBorder.Click += new System.EventHandler(this.checkBoxBorder_CheckedChanged);
            // 
            // panelBackgroundColor
            // 
            resources.ApplyResources(this.panelBackgroundColor, "panelBackgroundColor");
            this.panelBackgroundColor.Name = "panelBackgroundColor";
            // 
            // panelTextColor
            // 
            resources.ApplyResources(this.panelTextColor, "panelTextColor");
            this.panelTextColor.Name = "panelTextColor";
            // 
            // buttonBackgroundColor
            // 
            resources.ApplyResources(this.buttonBackgroundColor, "buttonBackgroundColor");
            this.buttonBackgroundColor.Name = "buttonBackgroundColor";
            this.buttonBackgroundColor.UseVisualStyleBackColor = true;
            this.buttonBackgroundColor.Click += new System.EventHandler(this.buttonBackgroundColor_Click);
            // 
            // buttonTextColor
            // 
            resources.ApplyResources(this.buttonTextColor, "buttonTextColor");
            this.buttonTextColor.Name = "buttonTextColor";
            this.buttonTextColor.UseVisualStyleBackColor = true;
            this.buttonTextColor.Click += new System.EventHandler(this.buttonTextColor_Click);
            // 
            // checkBoxUseCustomColors
            // 
            resources.ApplyResources(this.checkBoxUseCustomColors, "checkBoxUseCustomColors");
            this.checkBoxUseCustomColors.Name = "checkBoxUseCustomColors";
            this.checkBoxUseCustomColors.UseVisualStyleBackColor = true;
            this.checkBoxUseCustomColors.Click += new System.EventHandler(this.checkBoxUseCustomColors_CheckedChanged);
            // 
            // numericUpDownRecycleSize
            // 
            this.numericUpDownRecycleSize.Increment = new decimal(new int[] {
            128,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDownRecycleSize, "numericUpDownRecycleSize");
            this.numericUpDownRecycleSize.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this.numericUpDownRecycleSize.Name = "numericUpDownRecycleSize";
            this.numericUpDownRecycleSize.Value = new decimal(new int[] {
            128,
            0,
            0,
            0});
            // 
            // checkBoxDisableAutoplay
            // 
            resources.ApplyResources(this.checkBoxDisableAutoplay, "checkBoxDisableAutoplay");
            this.checkBoxDisableAutoplay.Name = "checkBoxDisableAutoplay";
            this.checkBoxDisableAutoplay.UseVisualStyleBackColor = true;
            // 
            // buttonDeletedBrowse
            // 
            resources.ApplyResources(this.buttonDeletedBrowse, "buttonDeletedBrowse");
            this.buttonDeletedBrowse.Name = "buttonDeletedBrowse";
            this.buttonDeletedBrowse.UseVisualStyleBackColor = true;
            this.buttonDeletedBrowse.Click += new System.EventHandler(this.buttonDeletedBrowse_Click);
            // 
            // buttonRecycleChangeDir
            // 
            resources.ApplyResources(this.buttonRecycleChangeDir, "buttonRecycleChangeDir");
            this.buttonRecycleChangeDir.Name = "buttonRecycleChangeDir";
            this.buttonRecycleChangeDir.UseVisualStyleBackColor = true;
            this.buttonRecycleChangeDir.Click += new System.EventHandler(this.buttonRecycleChangeDir_Click);
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // textBoxRecycleDir
            // 
            this.textBoxRecycleDir.AllowDrop = true;
            resources.ApplyResources(this.textBoxRecycleDir, "textBoxRecycleDir");
            this.textBoxRecycleDir.Name = "textBoxRecycleDir";
            // 
            // checkBoxHiddenMode
            // 
            resources.ApplyResources(this.checkBoxHiddenMode, "checkBoxHiddenMode");
            this.checkBoxHiddenMode.Name = "checkBoxHiddenMode";
            this.checkBoxHiddenMode.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableLogging
            // 
            resources.ApplyResources(this.checkBoxEnableLogging, "checkBoxEnableLogging");
            this.checkBoxEnableLogging.Name = "checkBoxEnableLogging";
            this.checkBoxEnableLogging.UseVisualStyleBackColor = true;
            // 
            // checkBoxUseZip
            // 
            resources.ApplyResources(this.checkBoxUseZip, "checkBoxUseZip");
            this.checkBoxUseZip.Name = "checkBoxUseZip";
            this.checkBoxUseZip.UseVisualStyleBackColor = true;
            this.checkBoxUseZip.Click += new System.EventHandler(this.checkBoxUseZip_CheckedChanged);
            // 
            // checkBoxcheckIfItemToBackupDoesNotExist
            // 
            resources.ApplyResources(this.checkBoxcheckIfItemToBackupDoesNotExist, "checkBoxcheckIfItemToBackupDoesNotExist");
            this.checkBoxcheckIfItemToBackupDoesNotExist.Name = "checkBoxcheckIfItemToBackupDoesNotExist";
            this.checkBoxcheckIfItemToBackupDoesNotExist.UseVisualStyleBackColor = true;
            // 
            // checkBoxRestoreWarning
            // 
            resources.ApplyResources(this.checkBoxRestoreWarning, "checkBoxRestoreWarning");
            this.checkBoxRestoreWarning.Name = "checkBoxRestoreWarning";
            this.checkBoxRestoreWarning.UseVisualStyleBackColor = true;
            // 
            // checkBoxDisableSyncWarning
            // 
            resources.ApplyResources(this.checkBoxDisableSyncWarning, "checkBoxDisableSyncWarning");
            this.checkBoxDisableSyncWarning.Name = "checkBoxDisableSyncWarning";
            this.checkBoxDisableSyncWarning.UseVisualStyleBackColor = true;
            // 
            // checkBoxDisableRestore
            // 
            resources.ApplyResources(this.checkBoxDisableRestore, "checkBoxDisableRestore");
            this.checkBoxDisableRestore.Name = "checkBoxDisableRestore";
            this.checkBoxDisableRestore.UseVisualStyleBackColor = true;
            // 
            // tabPage4
            // 
            this.tabPage4.BackColor = System.Drawing.Color.White;
            this.tabPage4.Controls.Add(this.listBoxReport);
            this.tabPage4.Controls.Add(this.label24);
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // listBoxReport
            // 
            this.listBoxReport.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxReport, "listBoxReport");
            this.listBoxReport.Name = "listBoxReport";
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            // 
            // tabPage5
            // 
            this.tabPage5.BackColor = System.Drawing.Color.White;
            this.tabPage5.Controls.Add(this.linkLabel3);
            this.tabPage5.Controls.Add(this.labelLicense);
            this.tabPage5.Controls.Add(this.pictureBox2);
            this.tabPage5.Controls.Add(this.btnRegister);
            this.tabPage5.Controls.Add(this.buttonOnlineSupport);
            this.tabPage5.Controls.Add(this.buttonCheckForUpdates);
            this.tabPage5.Controls.Add(this.linkLabel2);
            this.tabPage5.Controls.Add(this.linkLabel1);
            this.tabPage5.Controls.Add(this.labelSoftwareName);
            resources.ApplyResources(this.tabPage5, "tabPage5");
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // linkLabel3
            // 
            this.linkLabel3.ActiveLinkColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.linkLabel3, "linkLabel3");
            this.linkLabel3.DisabledLinkColor = System.Drawing.SystemColors.ControlText;
            this.linkLabel3.LinkColor = System.Drawing.SystemColors.ControlText;
            this.linkLabel3.Name = "linkLabel3";
            this.linkLabel3.TabStop = true;
            this.linkLabel3.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            this.linkLabel3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel3_LinkClicked);
            // 
            // labelLicense
            // 
            resources.ApplyResources(this.labelLicense, "labelLicense");
            this.labelLicense.Name = "labelLicense";
            this.labelLicense.UseMnemonic = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = AutomaticUSBBackup.Properties.Resources.icon_about;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // btnRegister
            // 
            resources.ApplyResources(this.btnRegister, "btnRegister");
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.UseVisualStyleBackColor = true;
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // buttonOnlineSupport
            // 
            resources.ApplyResources(this.buttonOnlineSupport, "buttonOnlineSupport");
            this.buttonOnlineSupport.Name = "buttonOnlineSupport";
            this.buttonOnlineSupport.UseVisualStyleBackColor = true;
            this.buttonOnlineSupport.Click += new System.EventHandler(this.buttonOnlineSupport_Click);
            // 
            // buttonCheckForUpdates
            // 
            resources.ApplyResources(this.buttonCheckForUpdates, "buttonCheckForUpdates");
            this.buttonCheckForUpdates.Name = "buttonCheckForUpdates";
            this.buttonCheckForUpdates.UseVisualStyleBackColor = true;
            this.buttonCheckForUpdates.Click += new System.EventHandler(this.buttonCheckForUpdates_Click);
            // 
            // linkLabel2
            // 
            this.linkLabel2.ActiveLinkColor = System.Drawing.Color.Blue;
            resources.ApplyResources(this.linkLabel2, "linkLabel2");
            this.linkLabel2.DisabledLinkColor = System.Drawing.Color.Blue;
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.TabStop = true;
            this.linkLabel2.VisitedLinkColor = System.Drawing.Color.Blue;
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // linkLabel1
            // 
            this.linkLabel1.ActiveLinkColor = System.Drawing.Color.Blue;
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.DisabledLinkColor = System.Drawing.Color.Blue;
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.VisitedLinkColor = System.Drawing.Color.Blue;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // labelSoftwareName
            // 
            resources.ApplyResources(this.labelSoftwareName, "labelSoftwareName");
            this.labelSoftwareName.BackColor = System.Drawing.Color.Transparent;
            this.labelSoftwareName.Name = "labelSoftwareName";
            this.labelSoftwareName.UseMnemonic = false;
            // 
            // buttonBackup
            // 
            resources.ApplyResources(this.buttonBackup, "buttonBackup");
            this.buttonBackup.Name = "buttonBackup";
            this.buttonBackup.UseVisualStyleBackColor = true;
            this.buttonBackup.Click += new System.EventHandler(this.buttonBackup_Click);
            // 
            // buttonStop
            // 
            resources.ApplyResources(this.buttonStop, "buttonStop");
            this.buttonStop.ForeColor = System.Drawing.Color.DarkRed;
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // button4
            // 
            resources.ApplyResources(this.button4, "button4");
            this.button4.Name = "button4";
            this.button4.UseVisualStyleBackColor = true;
            // 
            // button5
            // 
            resources.ApplyResources(this.button5, "button5");
            this.button5.Name = "button5";
            this.button5.UseVisualStyleBackColor = true;
            // 
            // buttonQuit
            // 
            this.buttonQuit.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonQuit, "buttonQuit");
            this.buttonQuit.Name = "buttonQuit";
            this.buttonQuit.UseVisualStyleBackColor = false;
            this.buttonQuit.Click += new System.EventHandler(this.buttonQuit_Click);
            // 
            // checkBoxAdvanced
            // 
            this.checkBoxAdvanced.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxAdvanced.Checked = true;
            this.checkBoxAdvanced.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAdvanced.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.checkBoxAdvanced, "checkBoxAdvanced");
            this.checkBoxAdvanced.Name = "checkBoxAdvanced";
            this.checkBoxAdvanced.UseVisualStyleBackColor = false;
            this.checkBoxAdvanced.CheckedChanged += new System.EventHandler(this.checkBoxAdvanced_CheckedChanged);
            // 
            // buttonRestore
            // 
            resources.ApplyResources(this.buttonRestore, "buttonRestore");
            this.buttonRestore.Name = "buttonRestore";
            this.buttonRestore.UseVisualStyleBackColor = true;
            this.buttonRestore.Click += new System.EventHandler(this.buttonRestore_Click);
            // 
            // buttonSaveConfig
            // 
            this.buttonSaveConfig.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonSaveConfig, "buttonSaveConfig");
            this.buttonSaveConfig.Name = "buttonSaveConfig";
            this.buttonSaveConfig.UseVisualStyleBackColor = false;
            this.buttonSaveConfig.Click += new System.EventHandler(this.buttonSaveConfig_Click);
            // 
            // buttonLoadConfig
            // 
            this.buttonLoadConfig.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.buttonLoadConfig, "buttonLoadConfig");
            this.buttonLoadConfig.Name = "buttonLoadConfig";
            this.buttonLoadConfig.UseVisualStyleBackColor = false;
            this.buttonLoadConfig.Click += new System.EventHandler(this.buttonLoadConfig_Click);
            // 
            // groupBoxSettings
            // 
            this.groupBoxSettings.BackColor = System.Drawing.Color.Transparent;
            this.groupBoxSettings.Controls.Add(this.buttonSaveConfig);
            this.groupBoxSettings.Controls.Add(this.buttonLoadConfig);
            resources.ApplyResources(this.groupBoxSettings, "groupBoxSettings");
            this.groupBoxSettings.Name = "groupBoxSettings";
            this.groupBoxSettings.TabStop = false;
            // 
            // buttonSynch
            // 
            resources.ApplyResources(this.buttonSynch, "buttonSynch");
            this.buttonSynch.Name = "buttonSynch";
            this.buttonSynch.UseVisualStyleBackColor = true;
            this.buttonSynch.Click += new System.EventHandler(this.buttonSync_Click);
            // 
            // panelMain
            // 
            this.panelMain.BackColor = System.Drawing.Color.Transparent;
            this.panelMain.Controls.Add(this.label9);
            this.panelMain.Controls.Add(this.panel3);
            this.panelMain.Controls.Add(this.panel2);
            this.panelMain.Controls.Add(this.panel1);
            this.panelMain.Controls.Add(this.labelErrorOccurred);
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Name = "panelMain";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.ForeColor = System.Drawing.Color.White;
            this.label9.Name = "label9";
            this.label9.UseMnemonic = false;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Transparent;
            this.panel3.BackgroundImage = AutomaticUSBBackup.Properties.Resources.progress_bg;
            this.panel3.Controls.Add(this.progressBarFilesAuto);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // progressBarFilesAuto
            // 
            resources.ApplyResources(this.progressBarFilesAuto, "progressBarFilesAuto");
            this.progressBarFilesAuto.Name = "progressBarFilesAuto";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.BackgroundImage = AutomaticUSBBackup.Properties.Resources.status_bg;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.labelRealtime);
            this.panel2.Controls.Add(this.pictureBoxRealtime);
            this.panel2.Controls.Add(this.labelStatus);
            this.panel2.Controls.Add(this.pictureBoxStatus);
            this.panel2.Name = "panel2";
            // 
            // labelRealtime
            // 
            resources.ApplyResources(this.labelRealtime, "labelRealtime");
            this.labelRealtime.Name = "labelRealtime";
            // 
            // pictureBoxRealtime
            // 
            this.pictureBoxRealtime.Image = AutomaticUSBBackup.Properties.Resources.real_time_icon;
            resources.ApplyResources(this.pictureBoxRealtime, "pictureBoxRealtime");
            this.pictureBoxRealtime.Name = "pictureBoxRealtime";
            this.pictureBoxRealtime.TabStop = false;
            // 
            // labelStatus
            // 
            this.labelStatus.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelStatus, "labelStatus");
            this.labelStatus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelStatus.Name = "labelStatus";
            // 
            // pictureBoxStatus
            // 
            this.pictureBoxStatus.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxStatus.Image = AutomaticUSBBackup.Properties.Resources.status_idle;
            resources.ApplyResources(this.pictureBoxStatus, "pictureBoxStatus");
            this.pictureBoxStatus.Name = "pictureBoxStatus";
            this.pictureBoxStatus.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.BackgroundImage = AutomaticUSBBackup.Properties.Resources.info_bg;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.labelCurrentFile);
            this.panel1.Controls.Add(this.labelFilesCopied);
            this.panel1.Controls.Add(this.labelFilesRemaining);
            this.panel1.Name = "panel1";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(84)))), ((int)(((byte)(130)))));
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(84)))), ((int)(((byte)(130)))));
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(84)))), ((int)(((byte)(130)))));
            this.label5.Name = "label5";
            // 
            // labelCurrentFile
            // 
            this.labelCurrentFile.BackColor = System.Drawing.Color.White;
            this.labelCurrentFile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelCurrentFile, "labelCurrentFile");
            this.labelCurrentFile.Name = "labelCurrentFile";
            // 
            // labelFilesCopied
            // 
            this.labelFilesCopied.BackColor = System.Drawing.Color.White;
            this.labelFilesCopied.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelFilesCopied, "labelFilesCopied");
            this.labelFilesCopied.Name = "labelFilesCopied";
            // 
            // labelFilesRemaining
            // 
            this.labelFilesRemaining.BackColor = System.Drawing.Color.White;
            this.labelFilesRemaining.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelFilesRemaining, "labelFilesRemaining");
            this.labelFilesRemaining.Name = "labelFilesRemaining";
            // 
            // labelErrorOccurred
            // 
            resources.ApplyResources(this.labelErrorOccurred, "labelErrorOccurred");
            this.labelErrorOccurred.BackColor = System.Drawing.Color.White;
            this.labelErrorOccurred.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelErrorOccurred.Name = "labelErrorOccurred";
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.notifyIcon1, "notifyIcon1");
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemStandard,
            this.toolStripMenuItemAdvanced,
            this.toolStripMenuItemQuit});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // toolStripMenuItemStandard
            // 
            this.toolStripMenuItemStandard.Name = "toolStripMenuItemStandard";
            resources.ApplyResources(this.toolStripMenuItemStandard, "toolStripMenuItemStandard");
            this.toolStripMenuItemStandard.Click += new System.EventHandler(this.toolStripMenuItemStandard_Click);
            // 
            // toolStripMenuItemAdvanced
            // 
            this.toolStripMenuItemAdvanced.Name = "toolStripMenuItemAdvanced";
            resources.ApplyResources(this.toolStripMenuItemAdvanced, "toolStripMenuItemAdvanced");
            this.toolStripMenuItemAdvanced.Click += new System.EventHandler(this.toolStripMenuItemAdvanced_Click);
            // 
            // toolStripMenuItemQuit
            // 
            this.toolStripMenuItemQuit.Name = "toolStripMenuItemQuit";
            resources.ApplyResources(this.toolStripMenuItemQuit, "toolStripMenuItemQuit");
            this.toolStripMenuItemQuit.Click += new System.EventHandler(this.toolStripMenuItemQuit_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // unplugTimer
            // 
            this.unplugTimer.Enabled = true;
            this.unplugTimer.Interval = 500;
            this.unplugTimer.Tick += new System.EventHandler(this.unplugTimer_Tick);
            // 
            // FormMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImage = AutomaticUSBBackup.Properties.Resources.wizard_bg;
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.groupBoxSettings);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.buttonRestore);
            this.Controls.Add(this.buttonSynch);
            this.Controls.Add(this.buttonBackup);
            this.Controls.Add(this.checkBoxAdvanced);
            this.Controls.Add(this.buttonQuit);
            this.Controls.Add(this.tabControlAdvanced);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FormMain";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Resize += new System.EventHandler(this.FormMain_Resize);
            this.ResizeEnd += new System.EventHandler(this.FormMain_ResizeEnd);
            this.tabControlAdvanced.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage6.ResumeLayout(false);
            this.tabPage6.PerformLayout();
            this.tabPage7.ResumeLayout(false);
            this.tabPage7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDelayTime)).EndInit();
            this.groupBoxTypeOfBackup.ResumeLayout(false);
            this.groupBoxTypeOfBackup.PerformLayout();
            this.groupBoxCompleteAction.ResumeLayout(false);
            this.groupBoxCompleteAction.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.groupBoxCommercial.ResumeLayout(false);
            this.groupBoxCommercial.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRecycleSize)).EndInit();
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.groupBoxSettings.ResumeLayout(false);
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRealtime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStatus)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

    }
}
