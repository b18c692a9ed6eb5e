 /*
  * Holds the program's constants and one shared settings object, Settings.current, which is saved
  * to and loaded from an XML file per machine. XmlSerializer writes the public instance fields and
  * properties; static members and constants are not stored. MakeConfig or LoadConfig has to set
  * current before Log or SaveDefaultConfig runs, because both read it. DataPath decides where
  * configs and the log live. It uses the user's application-data folder when the program runs from
  * C:, and a config folder at the drive root otherwise. The same file also builds the window title
  * from the licence edition.
  */
 using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using AutomaticUSBBackup.Properties;

namespace AutomaticUSBBackup
{
    [Serializable]
    public class Settings
    {
        public const string _VERSION = "4.0";
        public const bool _IS_PORTABLE = false;
        public const string _PROGRAM_NAME = "Automatic USB Backup & Synchronize";
        /// <summary>
        /// The doubled ampersand makes WinForms text show a literal "&amp;" instead of treating it
        /// as a mnemonic marker.
        /// </summary>
        public const string _PROGRAM_NAME_ESCAPED = "Automatic USB Backup && Synchronize";
        public const string _BACKUPLIST_FILE_NAME = "archive.xml";
        public const string _LOG_FILE_NAME = "logfile.txt";
        public const string _COMPRESSED_ARCHIVE_FILE_NAME = "archive.zip";
        /// <summary>
        /// The subfolder constants end in a backslash, so file names can be appended to them
        /// directly.
        /// </summary>
        public const string _BACKUPARCHIVE_SUBDIR = @"BackupUSBArchive\";
        public const string _SYNCBACKUPARCHIVE_SUBDIR = @"SyncUSBArchive\";
        public const string _PROGRAM_SUBDIR = @"BackupUSBConfig\";
        public const string _EXE_NAME = "AutomaticUSBBackup";
        public const string _RECYCLE_SUBDIR = @"Deleted Files\";
        /// <summary>
        /// The machine name is part of the file name, so several machines can keep separate configs
        /// in one data folder, for example on the same USB drive.
        /// </summary>
        public static string _CONFIG_FILE_NAME = string.Format("config-{0}.xml", Environment.MachineName);
        public static string _PORTABLE_CONFIG_FILE_NAME = string.Format("config-{0}.xml", Environment.MachineName);
        public static string _SELECT_WHOLE_LOCAL_USB_DRIVE_STRING = Resources.USBDriveClick;
        public static string _SELECT_WHOLE_ARCHIVE = Resources.ArchiveClick;
        public const string _CRYPTO_KEY = @"KEY_HERE";
        public const int _DEFAULT_RECYCLE_SIZE_MB = 256;
        public const int _DEFAULT_SECONDS_BEFORE_START = 4;
        public const int _MAX_DIR_PATH_CHARS = 32000;
        public const int _MAX_PATH_CHARS = 32000;
        public const int _TIME_TWO_ITEMS_CONSIDERED_DIFFERENT_IN_SYNC_MIN = 20;
        public const int _TIME_TWO_ITEMS_CONSIDERED_IDENTICAL_SO_SKIP_COPY_SEC = 2;
        /// <summary>
        /// Backing field for DirToBackupTo. XmlSerializer skips private fields, so this value is
        /// saved through the public property.
        /// </summary>
        private string _DirToBackupTo;
        public List<string> ItemsToBackup;
        /// <summary>
        /// Static, so it is never serialized. When it is set, Log adds every message to it, not
        /// only the ones written to the file.
        /// </summary>
        public static ListBox listBoxReport;
        /// <summary>
        /// An override must include the trailing backslash, for example "E:\", because DataPath
        /// appends the subfolder name directly.
        /// </summary>
        public static string _appDrive = ""; // Usually "" which means app drive is C: or whatever drive it was started on.
        public String currentUSBDrivePath;
        public String currentProgramPath;
        public String BackgroundFilename;
        public string DirToBackupTo
        {
            get { return _DirToBackupTo; }
            set { _DirToBackupTo = value; }
        }
        public string DirToDeleteTo;
        public string DirRecycle;
        public string installedProgramPath;
        public int RecycleSizeMB;
        public int secondsBeforeStart;
        public int insertLatency;
        public BackupType backupType;
        public ActionType actionType;
        public BackupLocationType backupLocationType;
        public AfterActionType afterActionType;
        public bool logEverything;
        public bool logErrors;
        public bool disableRestore;
        public string password = "";
        public bool firstRun;
        public bool doAutoRunThisSession;
        public bool doStartupWarning;
        public bool doStartupWarningThisSession;
        public bool currentlyShowingAdvancedOptions;
        public bool wizardDone;
        public bool SyncFileTimeWarning;
        public bool allowDeletes;
        public bool warnRestore;
        public bool hiddenMode;
        public bool hiddenThisSession;
        public bool checkIfItemToBackupDoesNotExist;
        public bool compressArchive;
        public bool disableAutoplayThisDrive;
        public bool allowUserToEnter_ADVANCED_MODE;
        public bool displaySystemFiles;
        public bool promptWhenDeleteFilesDirTooSmall;
        public bool displayNetwork;
        public bool disableRunOnInsert;
        public bool disableDeletedFileProtection;
        public bool useCustomColors;
        public bool useBorder;
        public string textColor;
        public string backgroundColor;
        public string lastSyncMachineName;
        /// <summary>
        /// The one shared instance that the rest of the program reads. Log dereferences it on every
        /// call, so it must not be null.
        /// </summary>
        public static Settings current;

        public Settings()
        {

        }

        /// <summary>
        /// Returns the first three characters of the startup folder; for example, "C:\Program
        /// Files\App" gives "C:\". DataPath compares this text with "C:\" exactly, including case.
        /// </summary>
        public static string AppDrive()
        {
            if (_appDrive == "")
                return Application.StartupPath.Substring(0, 3);
            else
                return _appDrive;
        }
        /// <summary>
        /// Derives the folder on every call and creates it if it is missing, so callers can write
        /// into it straight away. Example: running from "E:\Tools" gives "E:\BackupUSBConfig\".
        /// Running from C: gives the roaming application-data folder plus "\AutomaticUSBBackup\".
        /// </summary>
        public static string DataPath()
        {
            string S;

            // Doing it the C: drive way as much as possible so the code is the same.
            if (AppDrive().Equals(@"C:\"))
            {
                var dir = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\AutomaticUSBBackup");
                S = dir.FullName;
            }
            else // Some external drive other than C:
                S = AppDrive() + _PROGRAM_SUBDIR;


            // The application-data branch has no trailing separator, so one is added; callers
            // concatenate file names directly onto the result.
            if (!S.EndsWith("\\")) S += "\\";
            if (!Directory.Exists(S))
                Directory.CreateDirectory(S);
            return S;
        }
        public static void Log(string msg, bool isError)
        {
            // Timestamp all log entries.
            if (listBoxReport != null)
                listBoxReport.Items.Add(DateTime.Now.ToString() + " - " + msg);
            // A message goes to logfile.txt when logEverything is on, or when it is an error and
            // logErrors is on. With MakeConfig's defaults, logEverything is true, so every message
            // is written.
            if (((Settings.current.logErrors == true) && (isError == true)) || (Settings.current.logEverything == true))
            {
                try
                {
                    string LogPath = Settings.DataPath();
                    using (StreamWriter SW = new StreamWriter(LogPath + _LOG_FILE_NAME, true))
                    {
                        SW.WriteLine(DateTime.Now.ToString() + " - " + msg);
                    }
                }
                catch (Exception err)
                {
                    // A failure to write the log is shown to the user and then thrown on to the
                    // caller.
                    MessageBox.Show(Resources.UnrecoverableError + err.Message, Resources.Error, MessageBoxButtons.OK);
                    throw err;
                }
            }
        }

        /// <summary>
        /// used to get configuration file name without user specific
        /// </summary>
        /// <returns>configuration file name</returns>
        public static string configName()
        {
            // The result includes the machine name, for example "config-PC1.xml" on a machine
            // named PC1.
            return _CONFIG_FILE_NAME;
        }

        public static void SaveDefaultConfig()
        {
            // currentProgramPath is DataPath(), set by MakeConfig or by a successful LoadConfig.
            Settings.SaveConfig(Settings.current.currentProgramPath + configName(), Settings.current);
        }

        public static void LoadDefaultConfig()
        {
            // Reads from this run's DataPath. A default config is created if the file is missing
            // or can't be read.
            Settings.LoadConfig(Settings.DataPath() + configName(), true);
        }

        // Construct a new settings configuration.
        public static void MakeConfig()
        {
            // current is assigned before the fields are filled, so the Log calls that follow
            // MakeConfig find it set.
            Settings s = new Settings();
            current = s;
            s.DirToBackupTo = @"c:\BackupUSBArchive";
            // All three paths come from DataPath, so a new config follows the drive the program is
            // running from.
            s.installedProgramPath = Settings.DataPath();
            s.currentProgramPath = Settings.DataPath();
            s.DirRecycle = Settings.DataPath() + _RECYCLE_SUBDIR;
            s.RecycleSizeMB = _DEFAULT_RECYCLE_SIZE_MB;

            s.ItemsToBackup = new List<string>(); // list of directories and/or files to backup
            s.backupType = BackupType.Incremental;
            s.actionType = ActionType.Prompt;
            s.backupLocationType = BackupLocationType.BackupLocalToUSBDrive;

            s.secondsBeforeStart = 3;
            s.insertLatency = 10;

            s.firstRun = true;
            s.wizardDone = false;
            s.doAutoRunThisSession = true;
            s.currentlyShowingAdvancedOptions = false;

            s.allowDeletes = true;
            s.logErrors = true;
            s.warnRestore = true;
            s.checkIfItemToBackupDoesNotExist = true;
            s.compressArchive = false;
            s.displaySystemFiles = false;
            s.backgroundColor = ColorTranslator.ToHtml(Color.White);
            s.textColor = ColorTranslator.ToHtml(Color.Black);
            s.logEverything = true;
        }

        /// <summary>
        /// Has three outcomes: the file is loaded into current; a fresh default is made when the
        /// flag is set; or, with the flag false, current is left unchanged when the file is missing
        /// or unreadable.
        /// </summary>
        public static void LoadConfig(string filename, bool doMakeConfigIfDoesntExists)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Settings));
            if (File.Exists(filename))
            {
                try
                {
                    // Get the configuration file and load the settings. The file is closed even
                    // when it cannot be read, so it can be saved again.
                    FileStream fs = new FileStream(filename, FileMode.Open);
                    try
                    {
                        // current is replaced only after deserialization succeeds, so a corrupt
                        // file doesn't leave it half-filled.
                        current = (Settings)serializer.Deserialize(fs);
                    }
                    finally
                    {
                        fs.Close();
                    }
                    Log(Resources.LoadedConfigFile + filename, false);
                    // The stored path is overwritten with this run's data folder, so
                    // SaveDefaultConfig writes to the current DataPath rather than to a path saved
                    // on another drive.
                    current.currentProgramPath = Settings.DataPath();
                }
                // If there was an error loading the file...
                catch (Exception err)
                {
                    // Any read or parse failure, with the flag set, falls back to the same
                    // defaults as a missing file.
                    if (doMakeConfigIfDoesntExists)
                    {
                        MakeConfig();
                        Log(Resources.CreatedNewConfigurationFile, false);
                    }
                }
            }
            else if (doMakeConfigIfDoesntExists)
            {
                MakeConfig();
                Log(Resources.CreatedNewConfigurationFile, false);
            }
        }

        /// <summary>
        /// FileMode.Create empties an existing file, so the whole object is rewritten on every
        /// save.
        /// </summary>
        public static void SaveConfig(string fullFileName, Settings settingsToSave)
        {
            // create the store for the configuration file
            FileInfo f = new FileInfo(fullFileName);
            // If the folder can't be created, the save is skipped and nothing is logged.
            if (!Directory.Exists(f.Directory.FullName))
            {
                try
                {
                    Directory.CreateDirectory(f.Directory.FullName);
                }
                catch (Exception err2)
                {
                    return;
                }
            }

            XmlSerializer serializer = new XmlSerializer(typeof(Settings));
            // Save the settings data
            FileStream fs = new FileStream(fullFileName, FileMode.Create);
            TextWriter w = new StreamWriter(fs);
            try
            {
                serializer.Serialize(w, settingsToSave);
                // Logging runs after a successful serialize and reads Settings.current, so current
                // must be set even when another object is being saved.
                Log(Resources.SavedConfig + fullFileName, false);
            }
            finally
            {
                // Closing the writer first flushes its buffered XML into the stream; without that
                // the file could be left incomplete.
                w.Close();
                fs.Close();
            }
        }
        /// <summary>
        /// Updates all the machineName stored in config-*.XML to current machine name.
        /// After remote sync configuration for synchronizer used by old machine name is used on the new machine and needs updated.
        /// </summary>
        public static void UpdateAllConfigFile()
        {
            // Array of all configuration file
            string[] TempFiles = Directory.GetFiles(Settings.DataPath(), @"config-*.xml", SearchOption.TopDirectoryOnly);
            XmlSerializer serializer = new XmlSerializer(typeof (Settings));
            // Each file is loaded, its lastSyncMachineName is set to this machine, and it is saved
            // back in place. Every other setting is kept as read.
            foreach (string ConfigFilename in TempFiles)
            {
                FileStream fs = new FileStream(ConfigFilename, FileMode.Open);
                Settings tempSettings;
                try
                {
                    tempSettings = (Settings)serializer.Deserialize(fs);
                }
                catch (InvalidOperationException)
                {
                    // An unreadable file is skipped, so the others are still updated.
                    continue;
                }
                finally
                {
                    // The finally block still runs when the catch continues, so skipped files are
                    // closed too.
                    fs.Close();
                }

                tempSettings.lastSyncMachineName = Environment.MachineName;
                Settings.SaveConfig(ConfigFilename, tempSettings);
            }
        }
        public static string CreateMyTitle()
        {
            string S = "Automatic USB Backup";
            // The title is the base name, an edition suffix and _VERSION; for example, the Pro
            // edition gives "Automatic USB Backup - Professional Edition 4.0".
            switch (Register.main.Version(false, Application.ProductVersion.ToString()))
            {
                // Both trial kinds get the same suffix. An edition not listed adds nothing, which
                // leaves the base name followed directly by the version.
                case Register.main.versiontype.Trial_Version:
                    S = S + " - Free Trial ";
                    break;
                case Register.main.versiontype.Standard_Edition:
                    S = S + " - Standard Edition ";
                    break;
                case Register.main.versiontype.Pro_Edition:
                    S = S + " - Professional Edition ";
                    break;
                case Register.main.versiontype.Realtime_Edition:
                    S = S + " - Real-time Edition ";
                    break;
                case Register.main.versiontype.USB_Sync_Edition:
                    // This edition is joined with "&" rather than " - ", giving "Automatic USB
                    // Backup & USB Synchronize 4.0".
                    S = S + " & USB Synchronize ";
                    break;
                case Register.main.versiontype.Released_Trial:
                    S = S + " - Free Trial ";
                    break;
            }
            S = S + _VERSION;
            return S;
        }
    }
}
