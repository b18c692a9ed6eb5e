namespace AutomaticUSBBackup
{
    /// <summary>
    /// The size and file count of a set of items.
    /// </summary>
    public class BackupInfo
    {
        public long TotalSizeBytes;
        public long NumberOfFiles;

        public long TotalSizeMegaBytes
        {
            get { return TotalSizeBytes / (1024 * 1024); }
        }

        public static BackupInfo operator +(BackupInfo a, BackupInfo b)
        {
            BackupInfo sum = new BackupInfo();
            sum.TotalSizeBytes = a.TotalSizeBytes + b.TotalSizeBytes;
            sum.NumberOfFiles = a.NumberOfFiles + b.NumberOfFiles;
            return sum;
        }
    }
}
