using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutomaticUSBBackup.Tests
{
    /// <summary>A new empty temporary folder for one test, deleted with all it holds when the test ends.</summary>
    public sealed class TestFolder : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "usbbackup-test-" + Guid.NewGuid().ToString("N"));

        public TestFolder()
        {
            Directory.CreateDirectory(Path);
        }

        public void Dispose()
        {
            Directory.Delete(Path, true);
        }
    }

    /// <summary>
    /// The program as Main joins it, inside one temporary folder: the drives root and the data
    /// folder are there, the configuration is made or loaded, and the main window is shown.
    /// Message boxes are answered with Answer and their captions are kept in Boxes.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public readonly string Root;
        private readonly TestFolder _folder;
        public FormMain Form;
        public readonly List<string> Boxes = new List<string>();
        public DialogResult Answer = DialogResult.Yes;
        private readonly Timer _boxTimer = new Timer { Interval = 20 };

        public AppSession(string root = null)
        {
            if (root == null)
                _folder = new TestFolder();
            Root = root ?? _folder.Path;
            Environment.SetEnvironmentVariable("WINDOWS_DRIVES", Root);
            Settings._appDrive = Root + "/";
            _boxTimer.Tick += (s, e) =>
            {
                foreach (Form open in Application.OpenForms)
                    if (open.Modal && open.GetType().Name == "MessageBoxForm")
                    {
                        Boxes.Add(open.Text);
                        open.DialogResult = Answer;
                        return;
                    }
            };
            _boxTimer.Start();
            Settings.LoadDefaultConfig();
            Settings.current.afterActionType = AfterActionType.Nothing;
        }

        /// <summary>Drive path to the file that stands for it here, e.g. C:\data\a.txt.</summary>
        public string Local(string drivePath)
        {
            return Path.Combine(Root, drivePath[0].ToString(), drivePath.Substring(3).Replace('\\', '/'));
        }

        public string Write(string drivePath, string text, DateTime? written = null)
        {
            string file = Local(drivePath);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            if (written.HasValue)
                File.SetLastWriteTime(file, written.Value);
            return file;
        }

        public string Read(string drivePath)
        {
            return File.ReadAllText(Local(drivePath));
        }

        /// <summary>The deleted-files folder here (DirRecycle, as the long-path stand-in maps it).</summary>
        public string RecycleFolder
        {
            get { return Path.Combine(Root, "BackupUSBConfig", "Deleted Files"); }
        }

        /// <summary>Each file saved in the deleted-files folder, below its run's folder.</summary>
        public List<string> Recycled()
        {
            var saved = new List<string>();
            if (Directory.Exists(RecycleFolder))
                foreach (string run in Directory.GetDirectories(RecycleFolder))
                    foreach (string file in Directory.GetFiles(run, "*", SearchOption.AllDirectories))
                        saved.Add(file.Substring(run.Length + 1));
            saved.Sort(StringComparer.Ordinal);
            return saved;
        }

        /// <summary>The path that the file tree gives a folder here, under its "/" node.</summary>
        public string TreePath(string drivePath)
        {
            return "/\\" + Local(drivePath).TrimStart('/').Replace('/', '\\');
        }

        public T Control<T>(string name)
        {
            return (T)typeof(FormMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public object Call(string method)
        {
            return typeof(FormMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, null);
        }

        public FormMain Start()
        {
            Form = new FormMain();
            Form.Show();
            Application.DoEvents();
            return Form;
        }

        public void Dispose()
        {
            _boxTimer.Stop();
            if (Form != null && !Form.IsDisposed)
                Form.Dispose();
            _folder?.Dispose();
        }
    }
}
