using System;
using System.Windows.Forms;

namespace AutomaticUSBBackup
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Another copy already running is brought forward instead.
            if (SingleInstance.HandleRunningInstance())
                return;

            Settings.LoadDefaultConfig();
            Settings.current.doAutoRunThisSession = !Settings.current.disableRunOnInsert;
            Settings.current.hiddenThisSession = Settings.current.hiddenMode;
            Application.Run(new FormMain());
        }
    }
}
