namespace AutomaticUSBBackup
{
    /// <summary>
    /// The window that a BackupSet reads its file tree from and reports its size estimate to.
    /// </summary>
    public interface AutomaticUSBBackupForm
    {
        ThreeStateTreeView GetTreeViewFileBrowser();
        void UpdateArchiveStats();
    }
}
