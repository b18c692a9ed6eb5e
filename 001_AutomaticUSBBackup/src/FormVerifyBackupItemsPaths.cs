using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AutomaticUSBBackup.Properties;
using Microsoft.Experimental.IO;

namespace AutomaticUSBBackup
{
    /// <summary>
    /// This class will verify all the items that we found in the backup set.
    /// We have this in a different form (and a thread), because this might take awhile and we do not
    /// want to lock up the UI while this is happening.  The point of this class is to find out
    /// what items exist and what ones do not.
    /// </summary>
    public class FormVerifyBackupItemsPaths : Form
    {
        private BackupSet _currentBackupset;

        /// <summary>
        /// These are the paths that we have not yet been able to verify.
        /// We were not able to verify these because they are not yet in the treeview.
        /// </summary>
        private List<string> _itemsNotInTreeView;
        private BackgroundWorker backgroundWorker1;
        private List<string> removeList;
        private IContainer components;
        private Button button1;
        private Label label1;
        private ProgressBar progressBar1;

        /// <summary>
        /// Create a new instance of the Verify items form
        /// </summary>
        public FormVerifyBackupItemsPaths()
        {
            InitializeComponent();
            InitializeBackgoundWorker();
        }

        /// <summary>
        /// Create a new instance of the Verify items form
        /// </summary>
        /// <param name="B">The backup set whose items we are verifying</param>
        /// <param name="itemsNotInTree">This is the list of items that we could not verify</param>
        public FormVerifyBackupItemsPaths(BackupSet B, List<String> itemsNotInTree)
        {
            InitializeComponent();
            InitializeBackgoundWorker();
            _currentBackupset = B;
            _itemsNotInTreeView = itemsNotInTree;
            removeList = new List<string>();
        }

        /// <summary>
        /// Initialize the background worker that we are going to use to verify the items
        /// </summary>
        private void InitializeBackgoundWorker()
        {
            backgroundWorker1 = new BackgroundWorker();
            backgroundWorker1.WorkerSupportsCancellation = true; //we need this or the close button will not work
            backgroundWorker1.WorkerReportsProgress = true;
            backgroundWorker1.DoWork += reverifyItemsThread;
            backgroundWorker1.RunWorkerCompleted += reverifyItemsCompleted;
            backgroundWorker1.ProgressChanged += reverifyProgressChanged;
        }

        /// <summary>
        /// Start the thread.
        /// </summary>
        private void FormVerifyBackupItemsPaths_Load(object sender, EventArgs e)
        {
            backgroundWorker1.RunWorkerAsync();
        }

        /// <summary>
        /// This does the actual work of calling VerifyBackupsetItemsExist(). A run stopped by the
        /// close button is reported as cancelled, so its partial list is not acted on.
        /// </summary>
        private void reverifyItemsThread(object sender, DoWorkEventArgs e)
        {
            VerifyBackupsetItemsExist();
            e.Cancel = backgroundWorker1.CancellationPending;
        }

        /// <summary>
        /// Thread is complete.  Ask user if they want to remove the missing items from the backup set
        /// </summary>
        private void reverifyItemsCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return;
            }
            if (e.Cancelled)
            {
                //user clicked the close button, so we don't need to do anything here
                return;
            }

            // RunWorkerCompleted runs on the UI thread after DoWork has returned, so removeList is
            // no longer written while it is read here.
            foreach (string s in removeList)
            {
                DialogResult result = MessageBox.Show(string.Format(Resources.RemovePathQuestion, s),
                    Resources.Warning,
                    MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    _currentBackupset.RemoveItem(s);
                }
                else
                {
                    // This is the caller's own list instance, so declined paths show up in the
                    // caller's list after the dialog closes.
                    _itemsNotInTreeView.Add(s);
                }
            }
            Close();
        }

        /// <summary>
        /// A progress change has occurred.  Update ProgressBar with the new progress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void reverifyProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressChanged runs on the UI thread, so the control can be set directly. The value
            // stays between 0 and 100.
            progressBar1.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Loop through each path in the backup set and see if it exists.
        /// If the path exists neither as a directory nor as a file, it is added
        /// to the list of paths the user is asked to remove.
        /// </summary>
        internal void VerifyBackupsetItemsExist()
        {
            // Clearing first keeps a repeated run from asking about the same path twice.
            removeList.Clear();
            float counter = 0;
            // RemoveItem runs only in the completed handler, after this loop has finished, so
            // ItemsToBackup is not changed while it is being enumerated.
            foreach (String s in _currentBackupset.ItemsToBackup)
            {
                // Cancellation is checked once per item, so an existence check already underway
                // finishes before the loop stops.
                if (backgroundWorker1.CancellationPending)
                {
                    return;
                }
                String path = FileUtils.ConvertNetworkItemToFileSystem(s);
                Console.WriteLine(string.Format(Resources.VerifyingThisExists, path));
                bool itemExists = false;
                // A path counts as present if it exists as either a directory or a file.
                if (LongPathDirectory.Exists(path))
                {
                    itemExists = true;
                }
                if (LongPathFile.Exists(path))
                {
                    itemExists = true;
                }
                if (!itemExists)
                {
                    removeList.Add(path);
                }
                counter++;
                // The counter is a float so the division is not integer division, which would give
                // 0 until the last item. For example, 3 of 4 items gives (3/4)*100 = 75. An empty
                // set never reaches this line, so there is no division by zero.
                var percentage = (int) ((counter/_currentBackupset.ItemsToBackup.Count)*100);
                backgroundWorker1.ReportProgress(percentage);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // CancelAsync only sets CancellationPending. The worker stops at its next per-item
            // check.
            backgroundWorker1.CancelAsync();
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormVerifyBackupItemsPaths));
            button1 = new Button();
            label1 = new Label();
            progressBar1 = new ProgressBar();
            SuspendLayout();
            // 
            // button1
            // 
            resources.ApplyResources(button1, "button1");
            button1.Name = "button1";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // label1
            // 
            label1.BackColor = Color.Transparent;
            resources.ApplyResources(label1, "label1");
            label1.ForeColor = Color.White;
            label1.Name = "label1";
            // 
            // progressBar1
            // 
            resources.ApplyResources(progressBar1, "progressBar1");
            progressBar1.Name = "progressBar1";
            // 
            // FormVerifyBackupItemsPaths
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            BackgroundImage = Resources.wizard_bg;
            Controls.Add(progressBar1);
            Controls.Add(label1);
            Controls.Add(button1);
            Cursor = Cursors.AppStarting;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "FormVerifyBackupItemsPaths";
            ShowIcon = false;
            ShowInTaskbar = false;
            Load += FormVerifyBackupItemsPaths_Load;
            ResumeLayout(false);
        }
    }
}
