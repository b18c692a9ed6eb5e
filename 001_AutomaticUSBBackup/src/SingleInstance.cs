/*
 * Detects another running process of the same program and brings its main window forward through
 * User32 calls. The parameterless HandleRunningInstance looks for such a process with
 * GetRunningInstance and then restores and focuses its window, and its result tells the caller
 * whether another copy was found.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace AutomaticUSBBackup
{
  public static class SingleInstance
  {
    private const int SW_SHOWNORMAL = 1;

    [DllImport("User32.dll")]
    private static extern bool ShowWindowAsync(nint hWnd, int cmdShow);

    [DllImport("User32.dll")]
    private static extern bool SetForegroundWindow(nint hWnd);

    public static Process GetRunningInstance()
    {
      Process currentProcess = Process.GetCurrentProcess();
      string fileName = currentProcess.MainModule.FileName;
      // Candidates are processes with this process's name, and the current process is skipped by
      // Id, so null means no other copy is running.
      foreach (Process process in Process.GetProcessesByName(currentProcess.ProcessName))
      {
        if (process.MainModule.FileName == fileName || process.ProcessName == currentProcess.ProcessName)
        {
          if (process.Id != currentProcess.Id)
            return process;
        }
      }
      return null;
    }

    public static bool HandleRunningInstance(Process instance)
    {
      // SW_SHOWNORMAL restores a minimized window before it is brought forward.
      SingleInstance.ShowWindowAsync(instance.MainWindowHandle, SW_SHOWNORMAL);
      return SingleInstance.SetForegroundWindow(instance.MainWindowHandle);
    }

    public static bool HandleRunningInstance()
    {
      Process runningInstance = SingleInstance.GetRunningInstance();
      if (runningInstance != null)
      {
        SingleInstance.HandleRunningInstance(runningInstance);
        // True only reports that another copy exists, even if the focus call failed.
        return true;
      }
      return false;
    }
  }
}
