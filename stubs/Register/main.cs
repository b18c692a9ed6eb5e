// Stand-in for the licence library Register. It answers as an unregistered copy: Version is always
// the trial, TrialDate is the day the trial began (kept from the first run), and Upgrade accepts no
// key. No key, setting or date makes it answer otherwise.
using System;
using System.Globalization;
using System.IO;

namespace Register
{
    public static class main
    {
        public const int TRIAL_LENGTH_DAYS = 30;

        public enum versiontype
        {
            Trial_Version,
            Standard_Edition,
            Pro_Edition,
            Realtime_Edition,
            USB_Sync_Edition,
            Released_Trial,
            trial = Trial_Version,
            standard = Standard_Edition,
            commercial = Pro_Edition,
            realtime = Realtime_Edition,
            syncpro = USB_Sync_Edition
        }

        public static versiontype Version(bool showDialog, string productVersion)
        {
            return versiontype.Trial_Version;
        }

        /// <summary>The day of the first run, written to a file beside the user's application data.</summary>
        public static DateTime TrialDate(bool showDialog)
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Register", "trial-start.txt");
            if (!File.Exists(file))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            }
            return DateTime.ParseExact(File.ReadAllText(file).Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public static void Upgrade(bool showDialog, string productVersion, string key)
        {
        }
    }
}
