namespace AutomaticUSBBackup
{
    /// <summary>
    /// Full is the type that FormMain and Settings call Incremental: new and newer files are
    /// copied and nothing is pruned. Mirror also prunes.
    /// </summary>
    public enum BackupType
    {
        Incremental,
        Complete,
        Mirror,
        OnlyNew,
        TimeStamped,
        FromScratch,
        Full = Incremental
    }

    public enum ActionType
    {
        Prompt,
        Backup,
        Restore,
        Sync
    }

    public enum BackupLocationType
    {
        BackupLocalToUSBDrive,
        BackupUSBDriveToLocal
    }

    public enum AfterActionType
    {
        Close,
        Prompt,
        Nothing,
        Realtime
    }

    public enum ErrorType
    {
        None,
        Warning,
        Error
    }
}
