namespace AutomaticUSBBackup
{
    // The calls that BackupSet hands to the main form's thread through Control.Invoke.
    public delegate void UpdateProgressBar(long progressBytes, int progressFiles, int filesCopied, string currentFileBeingCopied);
    public delegate void ThreadDone();
    public delegate void Log(string msg, bool isError);
    public delegate void ActiveFile(string currentFileBeingCopied);
    public delegate void CopyAction();
    public delegate void SetStatusAdvancedLabel(string advanced);
    public delegate void SetSafetyPrecaution(string fileName);
    public delegate void SetPromptWhenDeleteFilesDir(bool prompt);
}
