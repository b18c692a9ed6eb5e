/*
 * Keeps a list of selected local paths and runs four operations against a backup archive folder:
 * Backup copies the selection in, Sync copies both ways by write time, Restore copies the whole
 * archive back, and RestoreSelected copies back picked items. The selection comes from walking a
 * three-state tree view. Sync, Backup and Restore extract a compressed archive to a temp folder,
 * work on loose files, then rezip or discard them. Files replaced or pruned one at a time pass
 * through a per-run recycle folder, trimmed oldest-first. Operations report through Invoke on the
 * main form, check _shouldStop between files and end with ThreadDone.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.IO;
using System.ComponentModel;
using ZipEncrypt;

using System.Runtime.ConstrainedExecution;
using System.Security;


namespace AutomaticUSBBackup
{
    public class BackupSet
    {
        /// <summary>
        /// Worker whose DoWork rebuilds _itemsToBackup from the form's tree and then computes size
        /// estimates. AddItemsToBackupFromTreeView and CalcTotalBackupInfo also poll its
        /// CancellationPending, so a CancelAsync on it stops those loops too.
        /// </summary>
        public BackgroundWorker backgroundWorkerAddFiles;

        public UpdateProgressBar _pbarUpdate;
        public ThreadDone _tDone;

        /// <summary>
        /// Set by RequestStop from another thread and read by the operation loops between files;
        /// volatile so the running loop sees the write. Every operation sets it back to false
        /// before its copy loops, so a stop requested before an operation begins has no effect on
        /// it.
        /// </summary>
        public volatile bool _shouldStop;
        //This is a list of the FULL PATH names to backup
        private List<string> _itemsToBackup;
        /// <summary>
        /// Full archive paths picked in the restore tree. AddItemsToBackupFromTreeViewRestore
        /// rebuilds it, and RestoreSelected consumes it, mapping each one back to a local path.
        /// </summary>
        public List<string> _selectedItemsToRestore;
        /// <summary>
        /// File count and byte total for the current selection. ClearSet zeroes this object in
        /// place, CalcTotalBackupInfo replaces it with a new one, and the estimate properties read
        /// and write through it.
        /// </summary>
        private BackupInfo _backupInfoEstimates;

        /// <summary>
        /// Only the FormMain constructor sets this. Sync, Backup, Restore, RestoreSelected and the
        /// recycle helpers all call Invoke on it, so a set built with the wizard constructor can
        /// hold a selection and estimates but cannot run those operations.
        /// </summary>
        private FormMain _MainForm;
        /// <summary>
        /// Form whose file tree the worker walks and whose archive stats are refreshed when the
        /// worker completes.
        /// </summary>
        private AutomaticUSBBackupForm _formToUpdate;

        private string _currentFileCopying;
        /// <summary>
        /// Counters written by the thread running an operation and passed to UpdateProgressBar;
        /// each operation resets them to zero at its start. Backup, Restore and RestoreSelected add
        /// bytes per file, while Sync only counts files, so in Sync _progressBytes stays zero.
        /// </summary>
        private int _progressFiles;
        private long _progressBytes;

        public ActionType _doActionType;

        /// <summary>
        /// Chooses the worker thread's priority in backgroundWorker1_DoWork: Lowest when true,
        /// Normal otherwise.
        /// </summary>
        public bool _isRealtime;

        /// <summary>
        /// Plain get/set wrappers with no locking; the values are written by the thread running an
        /// operation.
        /// </summary>
        public int ProgressFiles
        {
            get { return _progressFiles; }
            set { _progressFiles = value; }
        }

        public string CurrentFileCopying
        {
            get { return _currentFileCopying; }
            set { _currentFileCopying = value; }
        }

        public long ProgressBytes
        {
            get { return _progressBytes; }
            set { _progressBytes = value; }
        }


        /// <summary>
        /// Ties the set to the wizard form only; _MainForm is left null here.
        /// </summary>
        public BackupSet(AutomaticUSBBackupForm wizardForm)
        {
            _itemsToBackup = new List<string>();
            _selectedItemsToRestore = new List<string>();
            _backupInfoEstimates = new BackupInfo();

            _formToUpdate = wizardForm;
            _backupInfoEstimates = new BackupInfo();
            InitializeBackgoundWorker();

        }

        /// <summary>
        /// Ties the set to the main form, which serves both for the tree walk and for every Invoke
        /// call made by the operations.
        /// </summary>
        public BackupSet(FormMain theForm)
        {
            _itemsToBackup = new List<string>();
            _backupInfoEstimates = new BackupInfo();
            _selectedItemsToRestore = new List<string>();

            _MainForm = theForm;
            _formToUpdate = _MainForm;
            InitializeBackgoundWorker();
        }

        private void InitializeBackgoundWorker()
        {
            this.backgroundWorkerAddFiles = new System.ComponentModel.BackgroundWorker();
            // Cancellation support lets callers stop a rebuild with CancelAsync; the DoWork loop
            // and CalcTotalBackupInfo poll CancellationPending, and no progress events are raised.
            this.backgroundWorkerAddFiles.WorkerSupportsCancellation = true;
            this.backgroundWorkerAddFiles.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorkerAddFiles.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
        }

        /// <summary>
        /// Runs on the worker thread: drops the old selection, adds each root node of the form's
        /// tree through AddDirectoriesToArchive, then sums sizes with CalcTotalBackupInfo.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Realtime rebuilds run at the lowest priority so the scan yields to other work; other
            // rebuilds run at normal priority.
            if (_isRealtime)
            {
                System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Lowest;
            }
            else
            {
                System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Normal;
            }

            // The list is cleared before the walk, so a rebuild never mixes old and new
            // selections.
            this.ClearSet();
            foreach (TreeNode n in _formToUpdate.GetTreeViewFileBrowser().Nodes)
            {
                // Cancellation is checked only between root nodes. Returning here also skips
                // CalcTotalBackupInfo, so the estimates stay at the zero set by ClearSet.
                if (backgroundWorkerAddFiles.CancellationPending)
                    return;

                this.AddDirectoriesToArchive(this, n as ThreeStateTreeNode);
            }

            this.CalcTotalBackupInfo();
        }

        /// <summary>
        /// BackgroundWorker raises this after a cancelled or failed run as well, so the form's
        /// stats are refreshed even when the list is partial.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _formToUpdate.UpdateArchiveStats();
        }

        /// <summary>
        /// Fills _selectedItemsToRestore from the archive tree with the same checked and
        /// indeterminate rules used for backups; earlier picks are cleared first.
        /// </summary>
        internal void AddItemsToBackupFromTreeViewRestore(ThreeStateTreeView threeStateTreeViewArchiveBrowser)
        {
            _selectedItemsToRestore.Clear();
            foreach (TreeNode n in threeStateTreeViewArchiveBrowser.Nodes)
            {
                this.AddDirectoriesToArchiveRestore(this, n as ThreeStateTreeNode);
            }
        }

        /// <summary>
        /// A checked node is added as one path and its children are not visited, since that path
        /// already covers them. An indeterminate node is only descended into. Unchecked nodes, and
        /// nodes that are not ThreeStateTreeNode (the cast gives null), are skipped.
        /// </summary>
        public void AddDirectoriesToArchiveRestore(BackupSet B, ThreeStateTreeNode T)
        {
            if (T != null)
            {
                if (T.State == CheckBoxState.Checked)
                {
                    AddItemRestore(FileUtils.FullPathUsingName(T));
                }
                else if (T.State == CheckBoxState.Indeterminate)
                {
                    foreach (TreeNode n in T.Nodes)
                    {
                        ThreeStateTreeNode subT = n as ThreeStateTreeNode;
                        AddDirectoriesToArchiveRestore(B, subT);
                    }
                }
            }
        }

        /// <summary>
        /// Needs at least two characters, because index 1 is read before the length test. A bare
        /// drive such as "D:" becomes "D:\" so it matches the form used elsewhere.
        /// </summary>
        public void AddItemRestore(string restoreItem)
        {
            if (restoreItem[1].Equals(':') && restoreItem.Length == 2) { restoreItem += "\\"; }
            // Duplicates are caught only by exact string match.
            if (_selectedItemsToRestore.Contains(restoreItem)) { return; }
            // A fresh Archive is built from the current settings on every call, only to test
            // whether the path is a file.
            Archive backupArchive = new Archive(Settings.current.DirToBackupTo, Settings.current.compressArchive, FileUtils.Decrypt(Settings.current.password));
            // A path naming an archive file is stored without a trailing slash; anything else
            // keeps the form it came in with.
            if (backupArchive.FileExists(FileUtils.StripLastSlash(restoreItem)))
            {
                restoreItem = FileUtils.StripLastSlash(restoreItem);
            }
            _selectedItemsToRestore.Add(restoreItem);
        }

        /// <summary>
        /// Same walk as the worker's DoWork, but run on the caller's thread and without the
        /// estimate step. It still stops between root nodes when the worker has a pending
        /// cancellation.
        /// </summary>
        public void AddItemsToBackupFromTreeView(ThreeStateTreeView treeView)
        {
            this.ClearSet();
            foreach (TreeNode n in treeView.Nodes)
            {
                if (backgroundWorkerAddFiles.CancellationPending)
                    return;

                this.AddDirectoriesToArchive(this, n as ThreeStateTreeNode);
            }
        }

        /// <summary>
        /// Checked nodes with a name are added as one full path and their children are skipped.
        /// Checked nodes with an empty name, and indeterminate nodes, are walked child by child.
        /// Unchecked nodes add nothing. B receives the items, so the walk can fill a set other than
        /// this one.
        /// </summary>
        public void AddDirectoriesToArchive(BackupSet B, ThreeStateTreeNode T)
        {
            if (T != null)
            {
                if (T.State == CheckBoxState.Checked)
                {
                    if (T.Name.Length > 0)
                        B.AddItem(FileUtils.FullPathUsingName(T));
                    else
                    {
                        //Handle Registry seperately
                        foreach (TreeNode n in T.Nodes)
                        {
                            ThreeStateTreeNode subT = n as ThreeStateTreeNode;
                            AddDirectoriesToArchive(B, subT);
                        }
                    }
                }
                else if (T.State == CheckBoxState.Indeterminate)
                {
                    // Console trace only; it does not affect the selection.
                    Console.WriteLine(Properties.Resources.FoundAIndeterminateItem + FileUtils.FullPathUsingName(T));
                    foreach (TreeNode n in T.Nodes)
                    {
                        ThreeStateTreeNode subT = n as ThreeStateTreeNode;
                        AddDirectoriesToArchive(B, subT);
                    }
                }
            }
        }

        /// <summary>
        /// Only raises the flag. The running operation sees it after its current file or folder and
        /// returns early after invoking ThreadDone.
        /// </summary>
        public void RequestStop()
        {
            _shouldStop = true;
        }

        //PROPERITES
        public long NumberOfFilesEstimate
        {
            get { return _backupInfoEstimates.NumberOfFiles; }
            set { _backupInfoEstimates.NumberOfFiles = value; }
        }

        /// <summary>
        /// Setting replaces the list object itself, so the operations, AddItem and RemoveItem then
        /// work on the new list.
        /// </summary>
        public List<string> ItemsToBackup
        {
            get { return _itemsToBackup; }
            set { _itemsToBackup = value; }
        }

        public long SizeEstimate
        {
            get { return _backupInfoEstimates.TotalSizeBytes; }
            set { _backupInfoEstimates.TotalSizeBytes = value; }
        }

        public long SizeEstimateMB
        {
            // Whole megabytes by integer division by 1,048,576, so 5,000,000 bytes reads as 4.
            get { return (_backupInfoEstimates.TotalSizeBytes / (1024 * 1024)); }
        }


        //FUNCTIONS
        public void ClearSet()
        {
            // Resets the list and the existing estimate object in place; CalcTotalBackupInfo later
            // swaps in a new object.
            _itemsToBackup.Clear();
            _backupInfoEstimates.NumberOfFiles = 0;
            _backupInfoEstimates.TotalSizeBytes = 0;
        }


        //--------- SYNC -----------

        public void Sync()
        { 
            // Two-way sync run on a worker thread. It refuses TimeStamped mode and prepares the
            // archive and temp folders. When allowed, it prunes archive entries outside the
            // selection, then copies new or newer local files in. Next it walks the archive,
            // copying newer archive files out and settling files and folders missing locally by
            // whether this machine synced last. Finally it rezips, trims the recycle folder and
            // records this machine as the last to sync.
            try
            {
                // Don't Support Timestamp format for Sync
                if (Settings.current.backupType == BackupType.TimeStamped)
                {
                    // TimeStamped mode gives each run a new dated archive folder through
                    // formArchivePath, so there is no single archive to sync against.
                    MessageBox.Show(Properties.Resources.CannotPerformASyncInTimeStampMode, Properties.Resources.InvalidUse, MessageBoxButtons.OK);
                    // ThreadDone is invoked here because the return skips the call after the catch
                    // blocks.
                    _MainForm.Invoke(new ThreadDone(_MainForm.ThreadDone));
                    return;
                }

                // Prepare folders
                string archivePath = formArchivePath();
                string localPath = formLocalPath();
                string recycleDir = formRecycleDir();
                // A missing archive folder is created, so a first sync starts from an empty
                // archive and copies everything in.
                if (!Microsoft.Experimental.IO.LongPathDirectory.Exists(archivePath))
                {
                    Microsoft.Experimental.IO.LongPathDirectory.CreateDirectory(archivePath);
                }
                string tempRoot = System.IO.Path.GetTempPath();
                // The check makes the concatenation below correct whether or not GetTempPath ends
                // in a backslash.
                if (!tempRoot.EndsWith("\\"))
                {
                    tempRoot += "\\";
                }
                string tempDir = tempRoot + "usb_bak\\";
                // Keeps the real archive folder, because archivePath is redirected to the temp
                // folder when compressed and the zip must be written back to the real place.
                string physicalArchPath = archivePath;


                // Decompress archive
                bool compressed = Settings.current.compressArchive;
                // The original value is held in compressed, so every exit path can put the setting
                // back after it is switched off below.
                if (Settings.current.compressArchive)
                {
                    // A temp folder left from an earlier run is removed so stale files cannot show
                    // up as archive content. Attributes are reset first because read-only files
                    // would block the recursive delete.
                    if (Microsoft.Experimental.IO.LongPathDirectory.Exists(tempDir)) //Does it work (why not)
                    {
                        FileUtils.SetDirectoryAllFileAttribute(tempDir, System.IO.FileAttributes.Normal);
                        Microsoft.Experimental.IO.LongPathDirectory.Delete(tempDir, true); //Recursive, remove dirs with shit in it
                    }

                    Microsoft.Experimental.IO.LongPathDirectory.CreateDirectory(tempDir);

                    // With no zip yet, the temp folder stays empty and the run behaves like a
                    // first sync.
                    if (Microsoft.Experimental.IO.LongPathFile.Exists(archivePath + "archive.zip"))
                    {
                        ICSharpCode.SharpZipLib.Zip.FastZip fastZip = new ICSharpCode.SharpZipLib.Zip.FastZip();
                        fastZip.CreateEmptyDirectories = true;
                        fastZip.Password = FileUtils.Decrypt(Settings.current.password);
                        // The last argument has FastZip restore each entry's saved time, which the
                        // write-time comparisons below depend on.
                        fastZip.ExtractZip(archivePath + "archive.zip", tempDir, ICSharpCode.SharpZipLib.Zip.FastZip.Overwrite.Always, null, "", "", true);
                    }
                    // From here on archivePath is the temp folder and physicalArchPath keeps the
                    // real location for rezipping. compressArchive is turned off so Archive works
                    // on loose files. It is set back after rezipping; a stop or a missing item
                    // sets it back without rezipping, so the zip keeps its state from before the
                    // run. An exception skips both, and the setting then stays false.
                    archivePath = tempDir;
                    Settings.current.compressArchive = false;
                }

                // Sync algorithm setup
                _shouldStop = false; //clear stop flag for thread, resets any Control+z
                // filesCopied counts only copies that CopyFileInto or CopyFileOutOf reported as
                // done, and it gates the progress updates below.
                _progressBytes = 0;
                _progressFiles = 0;
                int filesCopied = 0;
                // Built after compressArchive was switched off, so in compressed mode it works on
                // the loose files in the temp folder.
                Archive backupArchive = new Archive(archivePath,
                                                     Settings.current.compressArchive,
                                                     FileUtils.Decrypt(Settings.current.password));

                // Delete from archive if deleted from local
                if (Settings.current.allowDeletes)
                {
                    // Pruning: an archive file is kept when its local path and some selected item
                    // contain one another as substrings, so item "C:\Docs\" keeps archived
                    // "C:\Docs\a.txt". Any other file is moved to the recycle folder and removed
                    // from the archive.
                    foreach (string archiveF in backupArchive.GetFiles(archivePath, System.IO.SearchOption.AllDirectories))
                    {
                        string localF = formLocalFile(archivePath, archiveF);
                        bool found = false;
                        foreach (string S in _itemsToBackup)
                        {
                            string localFileConvert = FileUtils.ConvertNetworkItemToFileSystem(S);
                            if (localFileConvert.Contains(localF) || localF.Contains(localFileConvert))
                            {
                                found = true;
                            }

                        }
                        if (!found)
                        {
                            MoveToRecycleFromArchive(backupArchive, archiveF, recycleDir);
                            _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), Properties.Resources.DeletingArchiveFile + archiveF, false);
                        }
                    }

                    // The folder list is read once before the loop, so DirectoryExists skips
                    // folders already gone by the time they are reached. A selected file keeps its
                    // parent folders because the item path contains them. An unmatched folder is
                    // deleted only when no files remain anywhere under it.
                    foreach (string archiveD in backupArchive.GetDirectories(archivePath, System.IO.SearchOption.AllDirectories))
                    {
                        if (backupArchive.DirectoryExists(archiveD))
                        {
                            // Normalizes to exactly one trailing backslash, so "...\C\Docs" and
                            // "...\C\Docs\" both map to the local "C:\Docs\".
                            string correctedArchiveD = FileUtils.StripLastSlash(archiveD) + "\\";
                            string localD = formLocalDir(archivePath, correctedArchiveD);
                            bool found = false;
                            foreach (string S in _itemsToBackup)
                            {
                                string localFileConvert = FileUtils.ConvertNetworkItemToFileSystem(S);
                                if (localFileConvert.Contains(localD) || localD.Contains(localFileConvert))
                                {
                                    found = true;
                                }
                            }
                            if (!found && backupArchive.GetFiles(correctedArchiveD, System.IO.SearchOption.AllDirectories).Count == 0)
                            {
                                //HACKALERT
                                backupArchive.DeleteDirectory(correctedArchiveD);
                                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), Properties.Resources.DeletingArchiveDirectory + correctedArchiveD, false);
                            }
                        }
                    }
                }

                // Main copies
                foreach (string S in _itemsToBackup)
                {
                    // The workgroup is taken from the selected item and passed to formArchiveDir
                    // and formArchiveFile; S2 is the item in file-system form.
                    string Workgroup = FileUtils.GetWorkgroup(S);
                    string S2 = FileUtils.ConvertNetworkItemToFileSystem(S);
                    List<string> directoriesToCopy = new List<string>();
                    List<string> filesToCopy = new List<string>();
                    // In USB-to-local mode the item's first three characters, its drive root, are
                    // replaced by the current USB drive path: with localPath "G:\",
                    // "F:\Work\a.txt" becomes "G:\Work\a.txt".
                    if (Settings.current.backupLocationType == BackupLocationType.BackupUSBDriveToLocal)
                    {
                        S2 = localPath + S2.Substring(3);
                    }

                    // A folder item brings itself, every subfolder and every file below it. A file
                    // item brings itself and its parent folder with a trailing backslash.
                    if (Microsoft.Experimental.IO.LongPathDirectory.Exists(S2))
                    {
                        directoriesToCopy.Add(S2);
                        directoriesToCopy.AddRange(Microsoft.Experimental.IO.LongPathDirectory.GetDirectories(S2, "*", System.IO.SearchOption.AllDirectories));
                        filesToCopy.AddRange(Microsoft.Experimental.IO.LongPathDirectory.GetFiles(S2, "*", System.IO.SearchOption.AllDirectories));
                    }
                    else if (Microsoft.Experimental.IO.LongPathFile.Exists(S2))
                    {
                        filesToCopy.Add(S2);
                        directoriesToCopy.Add(Microsoft.Experimental.IO.LongPathDirectory.GetDirectoryName(S2) + "\\");
                    }
                    else
                    {
                        // file not exist any more, may be shared folder unplugged
                        _MainForm.hasError = ErrorType.Warning;
                        // The first missing item ends the whole sync, so later items and the
                        // archive-to-local passes are skipped. Without compression, any pruning
                        // done above has already changed the archive folder itself.
                        _MainForm.errorMessage = string.Format(Properties.Resources.ItemIsNotExist, S2);
                        Settings.current.compressArchive = compressed;
                        _MainForm.Invoke(new ThreadDone(_MainForm.ThreadDone));
                        _MainForm._firstTimeCalculateSize = true;
                        return;
                    }

                    // Folders are created before any file, including empty ones, so the archive
                    // mirrors the local tree even where no file gets copied.
                    foreach (string D in directoriesToCopy)
                    {
                        string archiveD = formArchiveDir(archivePath, Workgroup, D);
                        if (!backupArchive.DirectoryExists(archiveD))
                        {
                            backupArchive.CreateDirectory(archiveD);
                            _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), Properties.Resources.CreatingArchiveDirectory + archiveD, false);
                        }
                    }

                    foreach (string F in filesToCopy)
                    {
                        // Files whose archive path fails IsValidPath are skipped entirely and are
                        // not counted in _progressFiles.
                        string archiveF = this.formArchiveFile(archivePath, Workgroup, F);
                        if (FileUtils.IsValidPath(archiveF))
                        {
                            // Progress is pushed only once at least one file has been copied in
                            // this run.
                            if (filesCopied > 0)
                            {
                                _MainForm.Invoke(new UpdateProgressBar(this._MainForm.UpdateProgressBar),
                                    _progressBytes, _progressFiles, filesCopied, Microsoft.Experimental.IO.LongPathFile.GetFullName(F));
                            }

                            // For a file already in the archive, t is the local write time minus
                            // the archived time, so a positive t means the local copy is newer.
                            if (backupArchive.FileExists(archiveF)) // modified, not created
                            {
                                TimeSpan t = Microsoft.Experimental.IO.LongPathFile.GetLastWriteTime(F).Subtract(backupArchive.GetDateOfFile(archiveF));

                                // not trust
                                if (!Settings.current.SyncFileTimeWarning)
                                {
                                    // Without the time-warning setting, any local copy newer than
                                    // the identical-time window replaces the archived one, and the
                                    // old archived version goes to the recycle folder first.
                                    if (t.TotalSeconds > Settings._TIME_TWO_ITEMS_CONSIDERED_IDENTICAL_SO_SKIP_COPY_SEC)//Used to be backed up after
                                    {
                                        _MainForm.Invoke(new ActiveFile(this._MainForm.ActiveFile), F);
                                        MoveToRecycleFromArchive(backupArchive, archiveF, recycleDir);
                                        if (backupArchive.CopyFileInto(F, archiveF, true)) filesCopied++;
                                        _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), Properties.Resources.CopiedNewerLocaFile + F, false);
                                    }
                                }
                                else
                                {
                                    // don't change archive if archive file seems to be more new 
                                    if (t.TotalMinutes <= Settings._TIME_TWO_ITEMS_CONSIDERED_DIFFERENT_IN_SYNC_MIN && t.TotalSeconds > Settings._TIME_TWO_ITEMS_CONSIDERED_IDENTICAL_SO_SKIP_COPY_SEC)
                                    {
                                        // Reached when the local copy is newer by more than the
                                        // identical-time window but by no more than the sync
                                        // window, so the user decides. If the windows were 2
                                        // seconds and 10 minutes, a 30-second lead would ask here.
                                        // A 20-minute lead would copy without asking in the branch
                                        // below, and a 1-second lead or an older local file would
                                        // leave the archive as is.
                                        DateTime systemTime = Microsoft.Experimental.IO.LongPathFile.GetLastWriteTime(F);
                                        long systemSize = Microsoft.Experimental.IO.LongPathFile.GetFileLength(F);
                                        // The dialog shows the local and archived times and sizes;
                                        // Cancel leaves the archived copy unchanged.
                                        DialogResult result = MessageBox.Show(
                                            string.Format(Properties.Resources.SynchronizeLocalFileWarning,
                                            F, systemTime.ToLongDateString(), systemTime.ToLongTimeString(), systemSize,
                                            backupArchive.GetDateOfFile(archiveF).ToLongDateString(), backupArchive.GetDateOfFile(archiveF).ToLongTimeString(), backupArchive.FileLength(archiveF)),
                                            Properties.Resources.SynchronizationQuestion,
                                            MessageBoxButtons.OKCancel);

                                        if (result == DialogResult.OK)
                                        {
                                            MoveToRecycleFromArchive(backupArchive, archiveF, recycleDir);
                                            _MainForm.Invoke(new ActiveFile(this._MainForm.ActiveFile), F);
                                            if (backupArchive.CopyFileInto(F, archiveF, true)) filesCopied++;
                                            _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), Properties.Resources.CopiedNewerLocaFile + F, false);
                                        }

                                    }
                                    else if (t.TotalMinutes > Settings._TIME_TWO_ITEMS_CONSIDERED_DIFFERENT_IN_SYNC_MIN) // system file is too new, probably a new one
                                    {
                                        // A lead beyond the sync window counts as a real edit, so
                                        // the local file replaces the archived one without a
                                        // prompt.
                                        MoveToRecycleFromArchive(backupArchive, archiveF, recycleDir);
                                        _MainForm.Invoke(new ActiveFile(this._MainForm.ActiveFile), F);
                                        if (backupArchive.CopyFileInto(F, archiveF, true)) filesCopied++;
                                        _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), Properties.Resources.CopiedNewerLocaFile + F, false);
                                    }

                                }
                            }
                            else
                            {
                                // A file not yet in the archive is copied in directly, with
                                // nothing to recycle.
                                _MainForm.Invoke(new ActiveFile(this._MainForm.ActiveFile), F);
                                if (backupArchive.CopyFileInto(F, archiveF, true)) filesCopied++;
                                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), Properties.Resources.CopiedNewerLocaFile + F, false);
                            }

                            // Checked after the current file has been handled, so a stop takes
                            // effect between files.
                            if (_shouldStop)
                            {
                                ResizeRecycleDir();
                                Settings.current.compressArchive = compressed;
                                _MainForm.Invoke(new ThreadDone(_MainForm.ThreadDone));
                                return;
                            }
                            // Counts every file that got this far, whether or not it was copied.
                            _progressFiles++;
                        }
                    }
                }

                //Restore archive versions if local gets deleted, or copy if this archive is new
                foreach (string archiveF in backupArchive.GetFiles(archivePath, System.IO.SearchOption.AllDirectories))
                {
                    // This second pass runs after the local-to-archive copies, so files just
                    // copied in are compared again. The workgroup taken from the archive path goes
                    // to MoveToRecycle for network files.
                    string Workgroup = FileUtils.GetWorkgroup(archiveF);
                    string localF = formLocalFile(archivePath, archiveF);
                    if (FileUtils.IsValidPath(localF))
                    {
                        if (filesCopied != 0)
                        {
                            _MainForm.Invoke(new UpdateProgressBar(this._MainForm.UpdateProgressBar),
                                _progressBytes, _progressFiles, filesCopied, archiveF);
                        }

                        if (Microsoft.Experimental.IO.LongPathFile.Exists(localF))
                        {
                            // Here t is the archived time minus the local write time, so a
                            // positive t means the archive copy is newer. The branches mirror the
                            // local-to-archive pass with the roles swapped.
                            TimeSpan t = backupArchive.GetDateOfFile(archiveF).Subtract(Microsoft.Experimental.IO.LongPathFile.GetLastWriteTime(localF));

                            // not trust
                            if (!Settings.current.SyncFileTimeWarning)
                            {
                                if (t.TotalSeconds > Settings._TIME_TWO_ITEMS_CONSIDERED_IDENTICAL_SO_SKIP_COPY_SEC)
                                {
                                    _MainForm.Invoke(new ActiveFile(this._MainForm.ActiveFile), localF);
                                    _MainForm.Invoke(new ActiveFile(this._MainForm.ActiveFile), localF);
                                    // The local copy goes to the recycle folder before the
                                    // archived one overwrites it.
                                    MoveToRecycle(localF, recycleDir, Workgroup);
                                    if (backupArchive.CopyFileOutOf(archiveF, localF, true)) filesCopied++;
                                    _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), Properties.Resources.CopiedANewerArchiveFile + localF, false);
                                }
                            }
                            else
                            {
                                // don't change archive if local file seems to be more new 
                                if (t.TotalMinutes <= Settings._TIME_TWO_ITEMS_CONSIDERED_DIFFERENT_IN_SYNC_MIN && t.TotalSeconds > Settings._TIME_TWO_ITEMS_CONSIDERED_IDENTICAL_SO_SKIP_COPY_SEC)
                                {
                                    DateTime systemTime = Microsoft.Experimental.IO.LongPathFile.GetLastWriteTime(localF);
                                    long systemSize = Microsoft.Experimental.IO.LongPathFile.GetFileLength(localF);
                                    DialogResult result = MessageBox.Show(
                                        string.Format(Properties.Resources.SynchronizeArchiveFileWarning,
                                        localF, backupArchive.GetDateOfFile(archiveF).ToLongDateString(), backupArchive.GetDateOfFile(archiveF).ToLongTimeString(), backupArchive.FileLength(archiveF),
                                        systemTime.ToLongDateString(), systemTime.ToLongTimeString(), systemSize),
                                        Properties.Resources.SynchronizationQuestion,
                                        MessageBoxButtons.OKCancel);

                                    if (result == DialogResult.OK)
                                    {
                                        _MainForm.Invoke(new ActiveFile(this._MainForm.ActiveFile), localF);
                                        MoveToRecycle(localF, recycleDir, Workgroup);
                                        if (backupArchive.CopyFileOutOf(archiveF, localF, true)) filesCopied++;
                                        _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), Properties.Resources.CopiedANewerArchiveFile + localF, false);
                                    }

                                }
                                else if (t.TotalMinutes > Settings._TIME_TWO_ITEMS_CONSIDERED_DIFFERENT_IN_SYNC_MIN)
                                {
                                    _MainForm.Invoke(new ActiveFile(this._MainForm.ActiveFile), localF);
                                    MoveToRecycle(localF, recycleDir, Workgroup);
                                    if (backupArchive.CopyFileOutOf(archiveF, localF, true)) filesCopied++;
                                    _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), Properties.Resources.CopiedANewerArchiveFile + localF, false);
                                }
                            }
                        }
                        else if (Settings.current.lastSyncMachineName == Environment.MachineName) //File is deleted. If we synced last time, it should have been there. Who deleted it?
                        {
                            // lastSyncMachineName is written only after a sync finishes all its
                            // passes. After an aborted sync, the earlier value still decides
                            // between recycling the archive copy here and restoring it below.
                            MoveToRecycleFromArchive(backupArchive, archiveF, recycleDir);
                            _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.AssumingUserDeleted, archiveF), false);
                        }
                        else
                        {
                            // When another machine synced last, a file missing locally is taken as
                            // new to this computer and copied out.
                            _MainForm.Invoke(new ActiveFile(this._MainForm.ActiveFile), localF);
                            if (backupArchive.CopyFileOutOf(archiveF, localF, true)) filesCopied++;
                            _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), Properties.Resources.ThisIsANewComputer + localF, false);
                        }

                        if (_shouldStop)
                        {
                            ResizeRecycleDir();
                            Settings.current.compressArchive = compressed;
                            _MainForm.Invoke(new ThreadDone(_MainForm.ThreadDone));
                            return;
                        }
                        _progressFiles++;
                    }

                }

                //Delete archive directories if the local directory has been deleted and last sync was this computer 
                foreach (string archiveD in backupArchive.GetDirectories(archivePath, System.IO.SearchOption.AllDirectories))
                {
                    // Archive folders with no local counterpart are settled here. If this machine
                    // synced last, the local folder was removed, so the archive folder is deleted;
                    // otherwise the folder is created locally. Folders whose local form is empty,
                    // as formLocalDir gives for a lone first segment, or for which
                    // InvalidNetworkPath is true, are left alone.
                    string correctedArchiveD = FileUtils.StripLastSlash(archiveD) + "\\";
                    string localD = formLocalDir(archivePath, correctedArchiveD);
                    if (!FileUtils.InvalidNetworkPath(localD) &&
                        !Microsoft.Experimental.IO.LongPathDirectory.Exists(localD) &&
                        localD.Length > 0)
                    {
                        if (Settings.current.lastSyncMachineName == Environment.MachineName)
                        {
                            backupArchive.DeleteDirectory(correctedArchiveD);
                            _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), Properties.Resources.AssumingUserDeletedArchiveDir + correctedArchiveD, false);
                        }
                        else
                        {
                            Microsoft.Experimental.IO.LongPathDirectory.CreateDirectory(localD);
                            _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), Properties.Resources.AssumingUserCreatedThisDirectory + localD, false);
                        }
                    }
                }

                // Compress archive
                if (compressed)
                {
                    // Shows the compressing label while the zip is rebuilt.
                    _MainForm.Invoke(new UpdateProgressBar(this._MainForm.UpdateProgressBar),
                                    _progressBytes, _progressFiles, filesCopied, Properties.Resources.Compressing);

                    ICSharpCode.SharpZipLib.Zip.FastZip fastZip = new ICSharpCode.SharpZipLib.Zip.FastZip();
                    fastZip.CreateEmptyDirectories = true;
                    fastZip.Password = FileUtils.Decrypt(Settings.current.password);
                    // The old zip is removed first, with read-only cleared, so CreateZip writes a
                    // fresh file holding the whole temp folder.
                    if (Microsoft.Experimental.IO.LongPathFile.Exists(physicalArchPath + "archive.zip"))
                    {
                        Microsoft.Experimental.IO.LongPathFile.SetAttributes(physicalArchPath + "archive.zip", FileAttributes.Normal);
                        Microsoft.Experimental.IO.LongPathFile.Delete(physicalArchPath + "archive.zip");
                    }
                    // The temp folder is left in place after zipping; the next compressed run
                    // deletes it before extracting.
                    fastZip.CreateZip(physicalArchPath + "archive.zip", tempDir, true, "");
                    // Turned back on only after the new zip exists; the earlier exits restore it
                    // from compressed instead.
                    Settings.current.compressArchive = true;
                }

                //Do Recycle deletion for last Recycle directory
                ResizeRecycleDir();

                // Set this machine as last sync machine
                Settings.current.lastSyncMachineName = Environment.MachineName;
            }
            catch (DirectoryNotFoundException ex) 
            {
                // Exceptions end the run with a warning or error recorded on the main form. The
                // WarningException raised by ResizeRecycleDir, when the user stops at its prompt
                // or a recycle folder cannot be deleted, lands in the WarningException branch.
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.ToString(), true);
                _MainForm.hasError = ErrorType.Warning;
                _MainForm.errorMessage = ex.Message + string.Format(Properties.Resources.PleaseRemoveFiles, Properties.Resources.Sync);
            }
            catch (PathTooLongException ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.ToString(), true);
                _MainForm.hasError = ErrorType.Warning;
                _MainForm.errorMessage = ex.Message + string.Format(Properties.Resources.PleaseModifyFileName, Properties.Resources.Sync);
            }
            catch (WarningException ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.ToString(), true);
                _MainForm.hasError = ErrorType.Warning;
                _MainForm.errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.ToString(), true);
                _MainForm.hasError = ErrorType.Error;
                _MainForm.errorMessage = ex.Message;
            }
            // One ThreadDone call covers both normal completion and every caught exception.
            _MainForm.Invoke(new ThreadDone(_MainForm.ThreadDone));
        }

        
        //--------- BACKUP -----------

        public void Backup()
        {
            // One-way copy from the selection into the archive. Folders are prepared and the zip
            // is extracted as in Sync, and FromScratch wipes the archive. When allowed, entries
            // outside the selection are pruned. Files are then copied according to the backup
            // type, and archive files whose local copy is gone are pruned unless the type is Full.
            // Last come rezipping and trimming the recycle folder. TimeStamped needs no special
            // case because formArchivePath gives each run a new dated folder.
            try
            {
                // Prepare folders
                string archivePath = formArchivePath();
                string localPath = formLocalPath();
                string recycleDir = formRecycleDir();
                if (!Microsoft.Experimental.IO.LongPathDirectory.Exists(archivePath))
                {
                    Microsoft.Experimental.IO.LongPathDirectory.CreateDirectory(archivePath);
                }
                string tempRoot = System.IO.Path.GetTempPath();
                if (!tempRoot.EndsWith("\\"))
                {
                    tempRoot += "\\";
                }
                string tempDir = tempRoot + "usb_bak\\";
                // Real archive folder kept for rezipping after archivePath moves to the temp
                // folder.
                string physicalArchPath = archivePath;


                // Decompress archive
                bool compressed = Settings.current.compressArchive;
                if (Settings.current.compressArchive)
                {
                    if (Microsoft.Experimental.IO.LongPathDirectory.Exists(tempDir)) //Does it work (why not)
                    {
                        FileUtils.SetDirectoryAllFileAttribute(tempDir, System.IO.FileAttributes.Normal);
                        Microsoft.Experimental.IO.LongPathDirectory.Delete(tempDir, true); //Recursive, remove dirs with shit in it
                    }

                    Microsoft.Experimental.IO.LongPathDirectory.CreateDirectory(tempDir);

                    if (Microsoft.Experimental.IO.LongPathFile.Exists(archivePath + "archive.zip"))
                    {
                        ICSharpCode.SharpZipLib.Zip.FastZip fastZip = new ICSharpCode.SharpZipLib.Zip.FastZip();
                        fastZip.CreateEmptyDirectories = true;
                        fastZip.Password = FileUtils.Decrypt(Settings.current.password);
                        fastZip.ExtractZip(archivePath + "archive.zip", tempDir, ICSharpCode.SharpZipLib.Zip.FastZip.Overwrite.Always, null, "", "", true);
                    }
                    // From here archivePath points at the extracted copy; the zip in
                    // physicalArchPath is untouched until it is rewritten at the end.
                    archivePath = tempDir;
                    Settings.current.compressArchive = false;
                }


                // FromScratch empties the archive before copying. When compressed, this wipes only
                // the extracted copy, and the zip is replaced at the end.
                if (Settings.current.backupType == BackupType.FromScratch && Microsoft.Experimental.IO.LongPathDirectory.Exists(archivePath))
                {
                    FileUtils.SetDirectoryAllFileAttribute(archivePath, System.IO.FileAttributes.Normal);
                    Microsoft.Experimental.IO.LongPathDirectory.Delete(archivePath, true); //Recursive, remove dirs with shit in it
                }

                //Perform Backup -- Create dir's and copy files
                if (!Microsoft.Experimental.IO.LongPathDirectory.Exists(archivePath))
                {
                    // Recreates the folder that FromScratch just removed, or creates it on a first
                    // run.
                    Microsoft.Experimental.IO.LongPathDirectory.CreateDirectory(archivePath);
                }
                Archive backupArchive = new Archive(archivePath,
                                                     Settings.current.compressArchive,
                                                     FileUtils.Decrypt(Settings.current.password));

                _shouldStop = false; //clear stop flag for thread, resets any Control+z
                _progressBytes = 0;
                _progressFiles = 0;
                int filesCopied = 0;
                if (Settings.current.allowDeletes)
                {
                    // Same substring rule as in Sync: an archive file stays only if its local path
                    // and some selected item contain one another.
                    foreach (string archiveF in backupArchive.GetFiles("", System.IO.SearchOption.AllDirectories))
                    {
                        string localF = formLocalFile(archivePath, archiveF);
                        bool found = false;
                        foreach (string S in _itemsToBackup)
                        {
                            string localFileConvert = FileUtils.ConvertNetworkItemToFileSystem(S);
                            if (localFileConvert.Contains(localF) || localF.Contains(localFileConvert))
                            {
                                found = true;
                            }

                        }
                        if (!found)
                        {
                            MoveToRecycleFromArchive(backupArchive, archiveF, recycleDir);
                            _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.DeletingArchiveFileBecause, archiveF), false);
                        }
                    }

                    foreach (string archiveD in backupArchive.GetDirectories("", System.IO.SearchOption.AllDirectories))
                    {
                        string correctedArchiveD = FileUtils.StripLastSlash(archiveD) + "\\";
                        string localD = formLocalDir(archivePath, correctedArchiveD);
                        bool found = false;
                        foreach (string S in _itemsToBackup)
                        {
                            string localFileConvert = FileUtils.ConvertNetworkItemToFileSystem(S);
                            if (localFileConvert.Contains(localD) || localD.Contains(localFileConvert))
                            {
                                found = true;
                            }

                        }
                        // A folder outside the selection is removed only when no files remain
                        // under it and it still exists on disk. Attributes are reset so read-only
                        // entries do not block the recursive delete.
                        if (!found && backupArchive.GetFiles(correctedArchiveD, System.IO.SearchOption.AllDirectories).Count == 0 && Microsoft.Experimental.IO.LongPathDirectory.Exists(correctedArchiveD))
                        {
                            //HACKALERT
                            FileUtils.SetDirectoryAllFileAttribute(correctedArchiveD, System.IO.FileAttributes.Normal);
                            Microsoft.Experimental.IO.LongPathDirectory.Delete(correctedArchiveD, true); //Recursive, so delete a dir with shit things
                            _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.DeletingArchiveDIRBecause, correctedArchiveD), false);   //DEBUG
                        }
                    }
                }
                // For each selected item, the folder and file lists are built fresh.
                foreach (string S in _itemsToBackup)
                {
                    string Workgroup = FileUtils.GetWorkgroup(S);
                    string S2 = FileUtils.ConvertNetworkItemToFileSystem(S);
                    List<string> directoriesToCopy = new List<string>();  //Can we combine these into a recursive class with directories only directory info
                    List<string> filesToCopy = new List<string>();
                    if (Settings.current.backupLocationType == BackupLocationType.BackupUSBDriveToLocal)
                    {
                        S2 = localPath + S2.Substring(3);
                    }
                    // An item whose path fails IsValidPath leaves both lists empty, so the loops
                    // below do nothing for it.
                    if (FileUtils.IsValidPath(S2))
                    {
                        if (Microsoft.Experimental.IO.LongPathDirectory.Exists(S2)) //Moving to Backup
                        {
                            directoriesToCopy.Add(S2);
                            directoriesToCopy.AddRange(Microsoft.Experimental.IO.LongPathDirectory.GetDirectories(S2, "*", System.IO.SearchOption.AllDirectories));
                            filesToCopy.AddRange(Microsoft.Experimental.IO.LongPathDirectory.GetFiles(S2, "*", System.IO.SearchOption.AllDirectories));
                        }
                        else //is file
                        {
                            // Anything that is not an existing folder is treated as a file, with
                            // its folder as the only directory to create.
                            filesToCopy.Add(S2);
                            directoriesToCopy.Add(Microsoft.Experimental.IO.LongPathFile.GetFileDirectory(S2));
                        }
                    }
                    foreach (string D in directoriesToCopy)
                    {
                        string archiveD = formArchiveDir(archivePath, Workgroup, D);
                        // Every folder is passed to CreateDirectory, with no existence test made
                        // here.
                        backupArchive.CreateDirectory(archiveD);
                    }

                    foreach (string F in filesToCopy)
                    {
                        string archiveF = this.formArchiveFile(archivePath, Workgroup, F);
                        if (FileUtils.IsValidPath(archiveF))
                        {
                            // Progress is pushed before each file, including the first.
                            _MainForm.Invoke(new UpdateProgressBar(this._MainForm.UpdateProgressBar),
                                _progressBytes, _progressFiles, filesCopied, F);

                            if (backupArchive.FileExists(archiveF)) // modified, not created
                            {
                                // Complete recopies every existing file, recycling the archived
                                // version first. Full and Mirror copy only when the local file is
                                // newer than the archived one by more than the identical-time
                                // window, and log a skip otherwise. Other types do nothing here
                                // for an existing file. FromScratch has emptied the archive and
                                // TimeStamped writes into a new folder, so their files normally
                                // take the new-file branch.
                                if (Settings.current.backupType == BackupType.Complete)
                                {
                                    _MainForm.Invoke(new CopyAction(this._MainForm.CopyAction));
                                    _MainForm.Invoke(new ActiveFile(this._MainForm.ActiveFile), F);
                                    MoveToRecycleFromArchive(backupArchive, archiveF, recycleDir);
                                    if (backupArchive.CopyFileInto(F, archiveF, true)) filesCopied++;
                                    _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.CopyLocalFileRecyclingArchiveFile, F), false);
                                }
                                else if (Settings.current.backupType == BackupType.Full || Settings.current.backupType == BackupType.Mirror)
                                {
                                    TimeSpan t = Microsoft.Experimental.IO.LongPathFile.GetLastWriteTime(F).Subtract(backupArchive.GetDateOfFile(archiveF));
                                    if (t.TotalSeconds > Settings._TIME_TWO_ITEMS_CONSIDERED_IDENTICAL_SO_SKIP_COPY_SEC)//for some reason this is off by 1 seconds when copyd... Have a max OFF FAT32 of 3 seconds?
                                    {
                                        _MainForm.Invoke(new CopyAction(this._MainForm.CopyAction));
                                        _MainForm.Invoke(new ActiveFile(this._MainForm.ActiveFile), F);
                                        MoveToRecycleFromArchive(backupArchive, archiveF, recycleDir);
                                        if (backupArchive.CopyFileInto(F, archiveF, true)) filesCopied++;
                                        _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.CopyLocalFileRecyclingOlderArchiveFile, F), false);
                                    }
                                    else
                                    {
                                        _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.SkippingBecauseIdenticalTimes, F), false);
                                    }
                                }

                            }
                            else
                            {
                                // New to the archive, so it is copied without recycling.
                                _MainForm.Invoke(new CopyAction(this._MainForm.CopyAction));
                                _MainForm.Invoke(new ActiveFile(this._MainForm.ActiveFile), F);
                                if (backupArchive.CopyFileInto(F, archiveF, true)) filesCopied++;
                                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.CopyLocalFileLookLikeNewFile, F), false);
                            }

                            // The stop test comes after the copy and before the byte count.
                            if (_shouldStop)
                            {
                                ResizeRecycleDir();
                                Settings.current.compressArchive = compressed;
                                _MainForm.Invoke(new ThreadDone(_MainForm.ThreadDone));
                                return;
                            }
                            // Bytes are counted from the local file's length for every file that
                            // got here, whether copied or skipped.
                            _progressBytes += Microsoft.Experimental.IO.LongPathFile.GetFileLength(FileUtils.ConvertNetworkItemToFileSystem(F));
                            _progressFiles++;
                        }
                    }
                }
                // Any archive file whose local counterpart no longer exists is recycled. This lets
                // every type but Full follow local deletions, while Full keeps them. Runs only
                // with allowDeletes.
                if (Settings.current.allowDeletes && !(Settings.current.backupType == BackupType.Full))//REMOVE FROM ARCHIVE IF NOT ON DISK -- Assume archive is newer than files (compensate for exceptions)
                {
                    foreach (string archiveF in backupArchive.GetFiles("", System.IO.SearchOption.AllDirectories))
                    {
                        string localF = formLocalFile(archivePath, archiveF);
                        // Every comparison is logged, one line per archive file.
                        _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.PruningArchiveComparing, localF, archiveF), false);
                        if (!Microsoft.Experimental.IO.LongPathFile.Exists(localF))
                        {
                            MoveToRecycleFromArchive(backupArchive, archiveF, recycleDir);
                            _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.NoLocalCopySoRecyclingThisFile, localF), false);
                        }
                        // Checked for every archive file, whether or not it was recycled.
                        if (_shouldStop)
                        {
                            ResizeRecycleDir();
                            Settings.current.compressArchive = compressed;
                            _MainForm.Invoke(new ThreadDone(_MainForm.ThreadDone));
                            return;
                        }
                    }
                    foreach (string archiveD in backupArchive.GetDirectories("", System.IO.SearchOption.AllDirectories))
                    {
                        // Only folders still on disk are examined, so folders already gone by the
                        // time they are reached are skipped.
                        if (Microsoft.Experimental.IO.LongPathDirectory.Exists(archiveD))
                        {
                            string correctedArchiveD = FileUtils.StripLastSlash(archiveD) + "\\";  //Slash path, string loosing slash at end
                            string localD = formLocalDir(archivePath, correctedArchiveD);
                            // A folder missing locally is deleted only when it holds no files, and
                            // is logged either way.
                            if (!Microsoft.Experimental.IO.LongPathDirectory.Exists(localD))
                            {
                                //HACKALERT
                                if (backupArchive.GetFiles(correctedArchiveD, System.IO.SearchOption.AllDirectories).Count == 0) //Should never Happen Because this is parent dir
                                {
                                    backupArchive.DeleteDirectory(correctedArchiveD);
                                }
                                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.ArchiveDirectoryNotOnLocal, correctedArchiveD), false);   //DEBUG
                            }
                        }
                    }
                }

                if (compressed)
                {
                    _MainForm.Invoke(new UpdateProgressBar(this._MainForm.UpdateProgressBar),
                                    _progressBytes, _progressFiles, filesCopied, Properties.Resources.Compressing);

                    ICSharpCode.SharpZipLib.Zip.FastZip fastZip = new ICSharpCode.SharpZipLib.Zip.FastZip();
                    fastZip.CreateEmptyDirectories = true;
                    fastZip.Password = FileUtils.Decrypt(Settings.current.password);
                    if (Microsoft.Experimental.IO.LongPathFile.Exists(physicalArchPath + "archive.zip"))
                    {
                        Microsoft.Experimental.IO.LongPathFile.SetAttributes(physicalArchPath + "archive.zip", FileAttributes.Normal);
                        Microsoft.Experimental.IO.LongPathFile.Delete(physicalArchPath + "archive.zip");
                    }
                    // Writes the new zip from the temp folder, which is left in place afterwards.
                    fastZip.CreateZip(physicalArchPath + "archive.zip", tempDir, true, null);
                    Settings.current.compressArchive = true;
                }

                ResizeRecycleDir();
            }
            catch (DirectoryNotFoundException ex)
            {
                // Same exception mapping as Sync, with the Backup action name in the hint text.
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.ToString(), true);
                _MainForm.hasError = ErrorType.Warning;
                _MainForm.errorMessage = ex.Message + string.Format(Properties.Resources.PleaseRemoveFiles, Properties.Resources.Backup);
            }
            catch (PathTooLongException ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.ToString(), true);
                _MainForm.hasError = ErrorType.Warning;
                _MainForm.errorMessage = ex.Message + string.Format(Properties.Resources.PleaseModifyFileName, Properties.Resources.Backup);
            }
            catch (WarningException ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.ToString(), true);
                _MainForm.hasError = ErrorType.Warning;
                _MainForm.errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.ToString(), true);
                _MainForm.hasError = ErrorType.Error;
                _MainForm.errorMessage = ex.Message;
            }
            _MainForm.Invoke(new ThreadDone(_MainForm.ThreadDone));
        }


        //--------- RESTORE -----------

        public void Restore()
        {
            // Copies every archive file back to its local place, creating local folders first.
            // Existing local files are moved to the recycle folder before being replaced. A
            // compressed archive is extracted to the temp folder, which is deleted afterwards
            // without rezipping, since restoring changes nothing in the archive.
            try
            {
                if (Settings.current.backupType == BackupType.TimeStamped)
                {
                    // Refused because TimeStamped archives live in dated folders and
                    // formArchivePath would name a new one.
                    MessageBox.Show(Properties.Resources.CannotPerformRestoreInTimeStampModeAdvanced, Properties.Resources.InvalidUse, MessageBoxButtons.OK);
                    _MainForm.Invoke(new ThreadDone(_MainForm.ThreadDone));
                    return;
                }
                string archivePath = formArchivePath();
                formLocalPath(); //"" by deafult
                string recycleDir = formRecycleDir();

                string tempRoot = System.IO.Path.GetTempPath();
                if (!tempRoot.EndsWith("\\"))
                {
                    tempRoot += "\\";
                }
                string tempDir = tempRoot + "usb_bak\\";

                //Decompress Archive
                bool compressed = Settings.current.compressArchive;
                if (Settings.current.compressArchive)
                {
                    if (Microsoft.Experimental.IO.LongPathDirectory.Exists(tempDir)) //Does it work (why not)
                    {
                        FileUtils.SetDirectoryAllFileAttribute(tempDir, System.IO.FileAttributes.Normal);
                        Microsoft.Experimental.IO.LongPathDirectory.Delete(tempDir, true); //Recursive, remove dirs with shit in it
                    }
                    Microsoft.Experimental.IO.LongPathDirectory.CreateDirectory(tempDir);
                    // Progress shows only the decompressing label while extraction runs.
                    _MainForm.Invoke(new UpdateProgressBar(this._MainForm.UpdateProgressBar), 0, 0, 0, Properties.Resources.Decompressing);
                    //Store position of archive
                    if (Microsoft.Experimental.IO.LongPathFile.Exists(archivePath + "archive.zip"))
                    {
                        ICSharpCode.SharpZipLib.Zip.FastZip fastZip = new ICSharpCode.SharpZipLib.Zip.FastZip();
                        fastZip.CreateEmptyDirectories = true;
                        fastZip.Password = FileUtils.Decrypt(Settings.current.password);
                        fastZip.ExtractZip(archivePath + "archive.zip", tempDir, ICSharpCode.SharpZipLib.Zip.FastZip.Overwrite.Always, null, "", "", true);
                    }
                    archivePath = tempDir;
                    Settings.current.compressArchive = false;
                }


                Archive backupArchive = new Archive(archivePath,
                                                     Settings.current.compressArchive,
                                                     FileUtils.Decrypt(Settings.current.password));

                // In compressed mode the temp folder was just created, so this check only stops an
                // uncompressed restore whose archive folder is missing.
                if (!Microsoft.Experimental.IO.LongPathDirectory.Exists(archivePath))
                {
                    MessageBox.Show(string.Format(Properties.Resources.ErrorRestoreDirectoryNotExist, archivePath), Properties.Resources.Error, MessageBoxButtons.OK);
                    _MainForm.Invoke(new ThreadDone(_MainForm.ThreadDone));
                    return;
                }


                //Perform Restore
                _shouldStop = false; //clear stop flag for thread, resets any Control+z
                _progressBytes = 0;
                _progressFiles = 0;
                int filesCopied = 0;
                // Folders come first so every file has a parent to land in. A folder is created
                // only when it is missing locally and ConvertArchiveItemToNetworkFileSystem
                // returns true for its mapped path.
                foreach (string archiveD in backupArchive.GetDirectories("", System.IO.SearchOption.AllDirectories))
                {
                    string localF = formLocalFile(archivePath, archiveD);
                    if (!Microsoft.Experimental.IO.LongPathDirectory.Exists(localF) && FileUtils.ConvertArchiveItemToNetworkFileSystem(localF))
                    {
                        Microsoft.Experimental.IO.LongPathDirectory.CreateDirectory(localF);
                        _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.CreatedLocalDirectorySinceItNotExist, localF), false);
                    }
                    // A stop during the folder pass returns without trimming, as nothing has been
                    // recycled yet.
                    if (_shouldStop)
                    {
                        Settings.current.compressArchive = compressed;
                        _MainForm.Invoke(new ThreadDone(_MainForm.ThreadDone));
                        return;
                    }
                }


                foreach (string archiveF in backupArchive.GetFiles("", System.IO.SearchOption.AllDirectories))
                {
                    string Workgroup = FileUtils.GetWorkgroup(archiveF);
                    string localF = formLocalFile(archivePath, archiveF);
                    if (FileUtils.IsValidPath(localF))
                    {
                        _MainForm.Invoke(new UpdateProgressBar(this._MainForm.UpdateProgressBar),
                            _progressBytes, _progressFiles, filesCopied, archiveF);

                        if (Microsoft.Experimental.IO.LongPathFile.Exists(localF))
                        {
                            // The local file is moved to the recycle folder before the archived
                            // one is copied over it.
                            MoveToRecycle(localF, recycleDir, Workgroup);
                        }
                        else
                        {
                            // Only files new to this machine are logged here.
                            _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.CopiedFileFromArchive, localF), false);
                        }

                        // overwrite is false here because any existing local file was already
                        // moved to the recycle folder; one that could not be saved there is kept.
                        if (backupArchive.CopyFileOutOf(archiveF, localF, false)) { filesCopied++; }

                        if (_shouldStop)
                        {
                            ResizeRecycleDir();
                            Settings.current.compressArchive = compressed;
                            _MainForm.Invoke(new ThreadDone(_MainForm.ThreadDone));
                            return;
                        }
                        // Bytes are counted from the archived file's length, whether or not the
                        // copy succeeded.
                        _progressBytes += backupArchive.FileLength(archiveF);
                        _progressFiles++;
                    }
                }

                if (compressed)
                {
                    _MainForm.Invoke(new UpdateProgressBar(this._MainForm.UpdateProgressBar), _progressBytes, _progressFiles, filesCopied, "Cleaning Up...");

                    // The temp copy is deleted because a restore writes nothing back to the zip.
                    if (Microsoft.Experimental.IO.LongPathDirectory.Exists(tempDir)) //Does it work (why not)
                    {
                        Microsoft.Experimental.IO.LongPathDirectory.SetAttributes(tempDir, FileAttributes.Normal);
                        Microsoft.Experimental.IO.LongPathDirectory.Delete(tempDir, true); //Recursive, remove dirs with shit in it
                    }
                    // Set back only after the temp folder is gone.
                    Settings.current.compressArchive = true;
                }
                ResizeRecycleDir();
            }
            catch (DirectoryNotFoundException ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.ToString(), true);
                _MainForm.hasError = ErrorType.Warning;
                _MainForm.errorMessage = ex.Message + string.Format(Properties.Resources.PleaseRemoveFiles, Properties.Resources.Restore);
            }
            catch (PathTooLongException ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.ToString(), true);
                _MainForm.hasError = ErrorType.Warning;
                _MainForm.errorMessage = ex.Message + string.Format(Properties.Resources.PleaseModifyFileName, Properties.Resources.Restore);
            }
            catch (WarningException ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.ToString(), true);
                _MainForm.hasError = ErrorType.Warning;
                _MainForm.errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.ToString(), true);
                _MainForm.hasError = ErrorType.Error;
                _MainForm.errorMessage = ex.Message;
            }
            _MainForm.Invoke(new ThreadDone(_MainForm.ThreadDone));
        }




        //--------- ONLY RESTORE SELECTED FROM ADVANCED -----------

        public void RestoreSelected()
        {
            // Restores only the picks in _selectedItemsToRestore. It works on the real archive
            // path without temp extraction, builds the Archive with compressArchive as currently
            // set, and has no TimeStamped check. Local folders are created first, then each file
            // is copied back, recycling any local copy it replaces.
            try
            {
                string archivePath = formArchivePath();
                formLocalPath(); //"" by deafult
                string recycleDir = formRecycleDir();

                //Perform Restore
                _shouldStop = false; //clear stop flag for thread, resets any Control+z
                _progressBytes = 0;
                _progressFiles = 0;
                int filesCopied = 0;
                Archive backupArchive = new Archive(archivePath,
                                                     Settings.current.compressArchive,
                                                     FileUtils.Decrypt(Settings.current.password));
                foreach (string archiveF in _selectedItemsToRestore)
                {
                    // The workgroup is the item's first folder below the archive root; the root
                    // itself has none.
                    string Workgroup = archiveF.Length > archivePath.Length ? FileUtils.GetWorkgroupFromTreeview(archiveF.Substring(archivePath.Length)) : "";
                    List<string> directoriesToCopy = new List<string>();
                    List<string> filesToCopy = new List<string>();

                    // A folder pick brings its subfolders and files, plus itself unless it is the
                    // archive root. A file pick brings itself and its parent folder.
                    if (backupArchive.DirectoryExists(archiveF))
                    {
                        if (archivePath.Length < archiveF.Length)
                            directoriesToCopy.Add(archiveF);
                        directoriesToCopy.AddRange(backupArchive.GetDirectories(archiveF, System.IO.SearchOption.AllDirectories));
                        filesToCopy.AddRange(backupArchive.GetFiles(archiveF, System.IO.SearchOption.AllDirectories));
                    }
                    else
                    {
                        filesToCopy.Add(archiveF);
                        directoriesToCopy.Add(Microsoft.Experimental.IO.LongPathDirectory.GetDirectoryName(archiveF) + "\\");
                    }

                    foreach (string D in directoriesToCopy)
                    {
                        // Exactly one trailing backslash, the form formLocalDir is given
                        // elsewhere.
                        string archiveD = FileUtils.StripLastSlash(D) + "\\";
                        string localD = formLocalDir(archivePath, archiveD);
                        if (!Microsoft.Experimental.IO.LongPathDirectory.Exists(localD))
                        {
                            Microsoft.Experimental.IO.LongPathDirectory.CreateDirectory(localD);
                            _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.CreatedALocalDirectory, localD), false);
                        }
                    }


                    foreach (string F in filesToCopy)
                    {
                        string localF = formLocalFile(archivePath, F);
                        if (FileUtils.IsValidPath(localF))
                        {
                            _MainForm.Invoke(new UpdateProgressBar(this._MainForm.UpdateProgressBar),
                                _progressBytes, _progressFiles, filesCopied, localF);

                            // A local copy is recycled before the archived file replaces it.
                            if (Microsoft.Experimental.IO.LongPathFile.Exists(localF))
                            {
                                MoveToRecycle(localF, recycleDir, Workgroup);
                                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.CopiedFileFromArchiveRecycledLocal, localF), false);
                            }
                            else
                            {
                                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.CopiedFileFromArchive, localF), false);
                            }

                            // Unlike Restore, this copies with overwrite true.
                            if (backupArchive.CopyFileOutOf(F, localF, true)) filesCopied++;

                            // The stop exit leaves compressArchive alone because this method never
                            // changes it.
                            if (_shouldStop)
                            {
                                ResizeRecycleDir();
                                _MainForm.Invoke(new ThreadDone(_MainForm.ThreadDone));
                                return;
                            }
                            // Bytes are counted from the archived file's length.
                            _progressBytes += backupArchive.FileLength(F);
                            _progressFiles++;
                        }
                    }
                }

                ResizeRecycleDir();
            }
            catch (DirectoryNotFoundException ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.ToString(), true);
                _MainForm.hasError = ErrorType.Warning;
                _MainForm.errorMessage = ex.Message + string.Format(Properties.Resources.PleaseRemoveFiles, Properties.Resources.Restore);
            }
            catch (PathTooLongException ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.ToString(), true);
                _MainForm.hasError = ErrorType.Warning;
                _MainForm.errorMessage = ex.Message + string.Format(Properties.Resources.PleaseModifyFileName, Properties.Resources.Restore);
            }
            catch (WarningException ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.ToString(), true);
                _MainForm.hasError = ErrorType.Warning;
                _MainForm.errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.ToString(), true);
                _MainForm.hasError = ErrorType.Error;
                _MainForm.errorMessage = ex.Message;
            }
            _MainForm.Invoke(new ThreadDone(_MainForm.ThreadDone));
        }



        //-------- Backup Helper Functions --------

        private void ResizeRecycleDir() //WillNotWorkWithTIMESTAMP
        {
            // Active only with allowDeletes. While the total size of DirRecycle exceeds
            // RecycleSizeMB, the subfolder with the oldest last-write time is deleted, one per
            // pass. The size is rescanned each pass with a new, never-cancelled BackgroundWorker.
            // Each run writes into its own dated folder, so older runs go first.
            if (Settings.current.allowDeletes)
            {
                while (FileUtils.GetEstimates(Settings.current.DirRecycle, new BackgroundWorker()).TotalSizeMegaBytes > Settings.current.RecycleSizeMB)
                {
                    List<string> ld = new List<String>();
                    ld.AddRange(Microsoft.Experimental.IO.LongPathDirectory.EnumerateDirectories(Settings.current.DirRecycle));
                    // When one folder is left and the prompt setting is on, Yes aborts the
                    // operation by throwing WarningException, which escapes to the caller's catch.
                    // No turns the prompt off through the main form, and the last folder is then
                    // deleted as well.
                    if (ld.Count == 1 && (Settings.current.promptWhenDeleteFilesDirTooSmall))
                    {
                        DialogResult d = MessageBox.Show(Properties.Resources.DeleteFileOverflow, Properties.Resources.Question, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (d == DialogResult.Yes)
                        {
                            throw new WarningException(Properties.Resources.UserStopOperation);
                        }
                        else
                        {
                            _MainForm.Invoke(new SetPromptWhenDeleteFilesDir(this._MainForm.SetPromptWhenDeleteFilesDir), false);
                        }
                    }
                    //Find oldest dir, remove
                    DateTime DT = DateTime.Now;
                    // DT starts at the current time, so any folder written earlier wins; oldestDir
                    // starts at the first entry in case none is earlier.
                    string oldestDir = ld[0];
                    foreach (string directory in ld)
                    {
                        DateTime tempDT = Microsoft.Experimental.IO.LongPathDirectory.GetLastWriteTime(directory);
                        if (tempDT < DT)
                        {
                            DT = tempDT;
                            oldestDir = directory;
                        }
                    }

                    try
                    {
                        FileUtils.SetDirectoryAllFileAttribute(oldestDir, FileAttributes.Normal);
                        Microsoft.Experimental.IO.LongPathDirectory.Delete(oldestDir, true);
                    }
                    catch (Exception ex)
                    {
                        // A failed delete also becomes a WarningException, ending the operation
                        // with a warning instead of looping on the same folder.
                        throw new WarningException(string.Format(Properties.Resources.CanntDelteFile, oldestDir), ex);
                    }
                    _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.TrimmingRecycleDirectory, oldestDir), false);   //DEBUG
                }
            }
        }

        /// <summary>
        /// Console output only.
        /// </summary>
        public void PrintBackupSet() //DEBUG
        {
            Console.WriteLine(Properties.Resources.BackupSetIs);
            foreach (string S in _itemsToBackup)
            {
                Console.WriteLine(S);
            }
        }

        /// <summary>
        /// Copies a local file into the recycle tree, mirroring its path, then deletes the
        /// original. The copy comes first, so a failed delete leaves both files and never neither,
        /// and a failed copy leaves the original in place.
        /// </summary>
        private void MoveToRecycle(string fileToCopy, string destRecycleDir, string workgroup)
        { //works
            // The label text is saved so it can be put back after the SaveFile status is shown.
            string oldRecord = _MainForm.labelStatusAdvanced.Text;
            _MainForm.Invoke(new SetStatusAdvancedLabel(_MainForm.SetStatusAdvancedLabel), Properties.Resources.SaveFile);
            // Empty parts are dropped: "C:\Docs\a.txt" splits into "C:", "Docs", "a.txt", and
            // "\\srv\share\a.txt" into "srv", "share", "a.txt".
            string[] sArr = fileToCopy.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);

            // Network paths start with two backslashes and go under the workgroup folder, giving
            // recycle + workgroup + "\srv\share\" + "a.txt".
            if (fileToCopy.Contains("\\\\"))
            { //Network 
                destRecycleDir = destRecycleDir + workgroup + "\\";
                for (int x = 0; x < sArr.Length - 1; x++)
                {
                    destRecycleDir += sArr[x] + "\\";
                }
            }
            else
            {
                // For a drive path only the letter is kept, so "C:\Docs\a.txt" lands at recycle +
                // "C\Docs\a.txt".
                destRecycleDir = destRecycleDir + sArr[0][0] + "\\";
                for (int x = 1; x < sArr.Length - 1; x++)
                {
                    destRecycleDir += sArr[x] + "\\";
                }
            }
            //Condense
            int destRecTest = destRecycleDir.Length + sArr[sArr.Length - 1].Length;
            // If folder plus name exceeds _MAX_PATH_CHARS, the folder is cut to _MAX_PATH_CHARS -
            // 1 - name length characters and given a backslash, so the final path is at most
            // _MAX_PATH_CHARS long. Files whose folders share the kept prefix then land in the
            // same folder.
            if (destRecTest > Settings._MAX_PATH_CHARS)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.PathTooLongInRecycle, destRecycleDir), false);
                destRecycleDir = destRecycleDir.Substring(0, Settings._MAX_PATH_CHARS - 1 - sArr[sArr.Length - 1].Length);
            }

            // Adds the separator only when it is missing, as after a cut.
            if (!destRecycleDir.EndsWith("\\"))
            {
                destRecycleDir += "\\";
            }
            string destRec = destRecycleDir + sArr[sArr.Length - 1];
            if (!Microsoft.Experimental.IO.LongPathDirectory.Exists(destRecycleDir))
            {
                Microsoft.Experimental.IO.LongPathDirectory.CreateDirectory(destRecycleDir);
            }
            _MainForm.Invoke(new SetSafetyPrecaution(_MainForm.SetSafetyPrecaution), fileToCopy);
            // With overwrite false, a file already in the recycle folder under the same name makes
            // the copy fail; saved is then false and the local file is kept.
            bool saved = FileCopy(fileToCopy, destRec, false);
            // Trimming after each saved file keeps the limit during long runs. A WarningException
            // from it leaves this method before the delete and the label reset.
            ResizeRecycleDir();
            try
            {
                // A file that could not be saved is kept where it is.
                if (saved)
                {
                    Microsoft.Experimental.IO.LongPathFile.SetAttributes(fileToCopy, System.IO.FileAttributes.Normal);
                    Microsoft.Experimental.IO.LongPathFile.Delete(fileToCopy);
                }
            }
            catch (Exception ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), Properties.Resources.ErrorMovingToDeletedFilesDirectory + ex.Message, true);
            }
            // Clears the file shown as being protected and restores the saved status text.
            _MainForm.Invoke(new SetSafetyPrecaution(_MainForm.SetSafetyPrecaution), string.Empty);
            _MainForm.Invoke(new SetStatusAdvancedLabel(_MainForm.SetStatusAdvancedLabel), oldRecord);
        }

        /// <summary>
        /// Counterpart of MoveToRecycle for an archive file: the file is copied out of the Archive
        /// into the recycle folder and then deleted from the archive.
        /// </summary>
        private void MoveToRecycleFromArchive(Archive backupArchive, string fileToCopy, string destRecycleDir)
        { //works
            string oldRecord = _MainForm.labelStatusAdvanced.Text;
            // With disableDeletedFileProtection on, no status is shown and no copy is saved; the
            // archive file is just deleted.
            if (!Settings.current.disableDeletedFileProtection)
            {
                _MainForm.Invoke(new SetStatusAdvancedLabel(_MainForm.SetStatusAdvancedLabel), Properties.Resources.SaveFile);
            }
            string[] sArr = fileToCopy.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);

            // The recycle path mirrors the archive file's own full path, not the local one:
            // "E:\Backup\C\Docs\a.txt" lands at recycle + "E\Backup\C\Docs\a.txt". In compressed
            // mode that path is inside the temp folder.
            destRecycleDir = destRecycleDir + sArr[0][0] + "\\";
            for (int x = 1; x < sArr.Length - 1; x++)
            {
                destRecycleDir += sArr[x] + "\\";
            }

            //Condense
            int destRecTest = destRecycleDir.Length + sArr[sArr.Length - 1].Length;
            if (destRecTest > Settings._MAX_PATH_CHARS)
            {
                // Same cut as in MoveToRecycle, but without a log entry.
                destRecycleDir = destRecycleDir.Substring(0, Settings._MAX_PATH_CHARS - 1 - sArr[sArr.Length - 1].Length);
            }

            if (!destRecycleDir.EndsWith("\\"))
            {
                destRecycleDir += "\\";
            }
            string destRec = destRecycleDir + sArr[sArr.Length - 1];
            if (!Settings.current.disableDeletedFileProtection)
            {
                Microsoft.Experimental.IO.LongPathDirectory.CreateDirectory(destRecycleDir);
                _MainForm.Invoke(new SetSafetyPrecaution(_MainForm.SetSafetyPrecaution), fileToCopy);
                backupArchive.CopyFileOutOf(fileToCopy, destRec, false);
                ResizeRecycleDir();
            }
            try
            {
                // A failed delete is logged and the operation carries on.
                backupArchive.Delete(fileToCopy);
            }
            catch (Exception ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), Properties.Resources.ErrorMovingToDeletedFilesDirectory + ex.Message, false);
            }
            if (!Settings.current.disableDeletedFileProtection)
            {
                _MainForm.Invoke(new SetSafetyPrecaution(_MainForm.SetSafetyPrecaution), string.Empty);
                _MainForm.Invoke(new SetStatusAdvancedLabel(_MainForm.SetStatusAdvancedLabel), oldRecord);
            }
        }

        /// <summary>
        /// Sums FileUtils.GetEstimates over every selected item into a new BackupInfo using its +
        /// operator, passing the worker along. On cancellation it stops early, and the partial sum
        /// is both stored and returned.
        /// </summary>
        public BackupInfo CalcTotalBackupInfo()
        {
            _backupInfoEstimates = new BackupInfo();
            foreach (string S in _itemsToBackup)
            {
                if (backgroundWorkerAddFiles.CancellationPending)
                    break;
                _backupInfoEstimates += FileUtils.GetEstimates(FileUtils.ConvertNetworkItemToFileSystem(S), backgroundWorkerAddFiles);
            }
            return _backupInfoEstimates; //This should be the size of the archive plus added usb infromation
        }

        /// <summary>
        /// Returns true only when LongPathFile.Copy returns without an exception. A source or
        /// destination longer than _MAX_PATH_CHARS is refused up front with a log line and false.
        /// Copy exceptions are logged with their type and also give false, so callers never see
        /// them.
        /// </summary>
        private bool FileCopy(string source, string destination, bool overwrite)
        { //works
            bool success = false;
            if (source.Length > Settings._MAX_PATH_CHARS)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.FileNameOrPathTooLongForWindows, source), false);
                return success;
            }
            if (destination.Length > Settings._MAX_PATH_CHARS)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.FileNameOrPathTooLongForWindows, destination), false);
                return success;
            }

            try
            {
                Microsoft.Experimental.IO.LongPathFile.Copy(source, destination, overwrite);
                // With logEverything, each copy adds two log lines.
                if (Settings.current.logEverything)
                { //Bad execution if move all falx 1000 times
                    _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.CopySrc, source), false);
                    _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), string.Format(Properties.Resources.CopyDst, destination), false);
                }
                success = true;
            }
            catch (Exception ex)
            {
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), ex.Message, false);
                _MainForm.Invoke(new Log(this._MainForm.ThreadsafeLog), "   " + source + " " + ex.GetType(), false);
            }
            return success;
        }

        /// <summary>
        /// Names a recycle folder under DirRecycle from the current date, hour, minute and second
        /// through a resource template. Each operation calls it once, so a run's recycled files
        /// share one folder, and two runs started in the same second share it too.
        /// </summary>
        private static string formRecycleDir() //Fix Filemanager WorksHere //Works
        {
            return string.Format(Properties.Resources.RecycleDirTemplate,
                                    Settings.current.DirRecycle,
                                    DateTime.Now.ToLongDateString(),
                                    DateTime.Now.Hour,
                                    DateTime.Now.Minute,
                                    DateTime.Now.Second);
        }

        /// <summary>
        /// Inverse of formArchiveDir. In USB-to-local mode, the part after archivePath is appended
        /// to the current USB drive path. Otherwise, with archivePath "E:\B\", "E:\B\C\" gives
        /// "C:\" and "E:\B\C\Docs\" gives "C:\Docs\". Any other shape drops its first segment and
        /// is prefixed with two backslashes, so "E:\B\WG\srv\share\" gives "\\srv\share\", and a
        /// lone "E:\B\WG\" gives "". The remainder must be at least two characters, or Substring
        /// throws.
        /// </summary>
        private string formLocalDir(string archivePath, string archiveD)
        {//Works 9/26/09
            string localD;
            if (Settings.current.backupLocationType == BackupLocationType.BackupUSBDriveToLocal)
            {
                localD = FileUtils.StripLastSlash(
                         Settings.current.currentUSBDrivePath) + "\\" +
                         archiveD.Substring(archivePath.Length);
            }
            else
            {
                if (archiveD.Substring(archivePath.Length).Length == 2)
                {
                    localD = archiveD.Substring(archivePath.Length, 1) + ":\\";
                }
                else if (archiveD.Substring(archivePath.Length + 1, 1) == "\\")
                {
                    string iP = archiveD.Substring(archivePath.Length, 1) + ":\\";
                    if (archiveD.Length > archivePath.Length + 2)
                    {
                        localD = iP + archiveD.Substring(archivePath.Length + 2);
                    }
                    else
                    {
                        localD = iP;
                    }

                }
                else
                {
                    string temp = archiveD.Substring(archivePath.Length);
                    string T2 = temp.Substring(temp.IndexOf("\\") + 1);
                    if (T2.Length > 0)
                    { localD = "\\\\" + T2; }
                    else
                    {
                        localD = "";
                    }
                }
            }
            return localD;
        }

        /// <summary>
        /// Same mapping for files. With archivePath "E:\B\", "E:\B\C\Docs\a.txt" gives
        /// "C:\Docs\a.txt" and "E:\B\WG\srv\share\a.txt" gives "\\srv\share\a.txt". A one-character
        /// remainder maps to that drive's root.
        /// </summary>
        private string formLocalFile(string archivePath, string archiveF)
        { //works 9/26/09
            string localF;
            if (Settings.current.backupLocationType == BackupLocationType.BackupUSBDriveToLocal)
            {
                localF = FileUtils.StripLastSlash(
                         Settings.current.currentUSBDrivePath) + "\\" +
                         archiveF.Substring(archivePath.Length);
            }
            else
            {
                if (archiveF.Substring(archivePath.Length).Length == 1)
                {
                    localF = archiveF.Substring(archivePath.Length, 1) + ":\\";
                }
                else if (archiveF.Substring(archivePath.Length + 1, 1) == "\\")
                {
                    string iP = archiveF.Substring(archivePath.Length, 1) + ":\\";
                    localF = iP + archiveF.Substring(archivePath.Length + 2);
                }
                else
                {
                    string temp = archiveF.Substring(archivePath.Length);
                    string T2 = temp.Substring(temp.IndexOf("\\") + 1);
                    localF = "\\\\" + T2;
                }
            }
            return localF;
        }

        /// <summary>
        /// Maps a local file into the archive by keeping its drive letter and dropping the colon:
        /// with archivePath "E:\B\", "C:\Docs\a.txt" gives "E:\B\C\Docs\a.txt", with a non-empty
        /// workgroup inserted before the letter. In USB-to-local mode that result is replaced by
        /// archivePath plus the path after its first three characters, so "G:\Work\a.txt" gives
        /// "E:\B\Work\a.txt".
        /// </summary>
        private string formArchiveFile(string archivePath, string workgroup, string localF)
        { //works #BUG
            string archiveF;
            if (workgroup.Length > 0)
            {
                archiveF = archivePath + workgroup + localF[0] + localF.Substring(2);
            }
            else
            {
                archiveF = archivePath + localF[0] + localF.Substring(2);
            }
            if (Settings.current.backupLocationType == BackupLocationType.BackupUSBDriveToLocal)
            {
                archiveF = archivePath + localF.Substring(3);
            }
            return archiveF;
        }

        /// <summary>
        /// Same mapping for folders, ending with exactly one backslash, so "C:\Docs" and "C:\Docs\"
        /// both give "E:\B\C\Docs\", which formLocalDir turns back into "C:\Docs\".
        /// </summary>
        private string formArchiveDir(string archivePath, string workgroup, string localD)
        { //works
            string archiveD;
            if (workgroup.Length > 0)
            {
                archiveD = archivePath + workgroup + localD[0] + localD.Substring(2);
            }
            else
            {
                archiveD = archivePath + localD[0] + localD.Substring(2);
            }
            if (Settings.current.backupLocationType == BackupLocationType.BackupUSBDriveToLocal)
            {
                archiveD = archivePath + localD.Substring(3);
            }
            return FileUtils.StripLastSlash(archiveD) + "\\";
        }

        /// <summary>
        /// Empty unless in USB-to-local mode, where it is the current USB drive path with one
        /// trailing backslash. Callers prepend it after cutting an item's own three-character drive
        /// root.
        /// </summary>
        private string formLocalPath()
        {//works
            string localPath = "";  //Full Path is localPath + S
            if (Settings.current.backupLocationType == BackupLocationType.BackupUSBDriveToLocal)
            {
                localPath = FileUtils.StripLastSlash(
                         Settings.current.currentUSBDrivePath) + "\\";
            }
            return localPath;
        }

        /// <summary>
        /// DirToBackupTo as is or, for TimeStamped, a dated folder built from it with the same
        /// template as the recycle folder, so runs started in different seconds get different
        /// folders. Each operation calls this once and uses the result throughout.
        /// </summary>
        private string formArchivePath() //works  //rename this. Not form archive, just archive
        {
            string archivePath = Settings.current.DirToBackupTo;
            if (Settings.current.backupType == BackupType.TimeStamped) //TimeStamp in main archive path
            {
                archivePath = string.Format(Properties.Resources.RecycleDirTemplate,
                                    Settings.current.DirToBackupTo,
                                    DateTime.Now.ToLongDateString(),
                                    DateTime.Now.Hour,
                                    DateTime.Now.Minute,
                                    DateTime.Now.Second);
            }
            return archivePath;
        }

        /// <summary>
        /// Removes every selected item whose text contains S, so removing a folder also drops picks
        /// below it. Matches are gathered first because removing from _itemsToBackup while
        /// enumerating it would throw. Needs at least two characters, and "C:" is widened to "C:\"
        /// first.
        /// </summary>
        internal void RemoveItem(string S)
        {
            if (S[1].Equals(':') && S.Length == 2) 
            {
                S += "\\";
            }
            List<string> remList = new List<string>();
            foreach (string T in this._itemsToBackup)
            {
                if (T.Contains(S))
                {
                    remList.Add(T);
                }
            }

            foreach (string S2 in remList)
            {
                this._itemsToBackup.Remove(S2);
            }

        }

        /// <summary>
        /// Exact duplicates are ignored. An existing file is stored without a trailing slash, and
        /// other paths are stored as given. Items already covered by a selected parent are still
        /// added.
        /// </summary>
        public void AddItem(string S)
        {
            if (S[1].Equals(':') && S.Length == 2) { S += "\\"; }
            if (this._itemsToBackup.Contains(S)) { return; }
            string Temp = FileUtils.ConvertNetworkItemToFileSystem(S);
            if (Microsoft.Experimental.IO.LongPathFile.Exists(Temp))
            {
                S = FileUtils.StripLastSlash(S);
            }
            this._itemsToBackup.Add(S);
            Console.WriteLine(Properties.Resources.Added + S);
        }

        /// <summary>
        /// Any ActionType other than Backup, Restore or Sync gives an empty string.
        /// </summary>
        public static string GetActionName(ActionType action)
        {
            string name = string.Empty;
            switch (action)
            {
                case ActionType.Backup:
                    name = Properties.Resources.Backup;
                    break;
                case ActionType.Restore:
                    name = Properties.Resources.Restore;
                    break;
                case ActionType.Sync:
                    name = Properties.Resources.Sync;
                    break;

            }
            return name;
        }

    }

}
