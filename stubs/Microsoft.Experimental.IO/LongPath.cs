// Stand-in for the long-path library Microsoft.Experimental.IO (LongPathDirectory, LongPathFile)
// and for the kernel32 call Win32.GetDiskFreeSpaceEx. Only the members the program calls are here,
// doing real file work over System.IO.
// This machine has no Windows drives: a drive path "X:\a\b" is the folder X/a/b under the drives
// root, which is the folder in the environment variable WINDOWS_DRIVES, or / when it is unset.
// "\" and "/" both separate folders; any other path is used as it is, with "\" read as "/" (a
// separator that repeats counts once).
// Paths handed back keep the caller's form: the folder as given, joined to the names below it by
// one "\".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Experimental.IO
{
    internal static class WindowsPath
    {
        static readonly char[] Separators = { '\\', '/' };

        public static string Map(string path)
        {
            string unix = Regex.Replace(path.Replace('\\', '/'), "/+", "/");
            if (path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0]))
            {
                string root = Environment.GetEnvironmentVariable("WINDOWS_DRIVES");
                if (string.IsNullOrEmpty(root))
                    root = "/";
                return root.TrimEnd('/') + "/" + char.ToUpperInvariant(path[0]) + "/" + unix.Substring(2).TrimStart('/');
            }
            return unix;
        }

        public static string Join(string folder, string name)
        {
            if (folder.Length > 0 && Separators.Contains(folder[folder.Length - 1]))
                return folder + name;
            return folder + "\\" + name;
        }

        /// <summary>Lists below the caller's folder and hands the entries back in the caller's form.</summary>
        public static IEnumerable<string> List(string folder, string pattern, SearchOption option, bool files)
        {
            string mapped = Path.GetFullPath(Map(folder).TrimEnd('/') + "/");
            if (pattern == "*.*")
                pattern = "*";
            string[] found = files ? Directory.GetFiles(mapped, pattern, option) : Directory.GetDirectories(mapped, pattern, option);
            // A name that holds "\" itself cannot be written in the caller's form, so it is left out.
            return found.Select(f => f.Substring(mapped.Length)).Where(f => f.IndexOf('\\') < 0)
                .Select(f => Join(folder, f.Replace('/', '\\'))).ToList();
        }

        public static string DirectoryName(string path)
        {
            string trimmed = path.TrimEnd(Separators);
            int last = trimmed.LastIndexOfAny(Separators);
            if (last < 0)
                return "";
            if (last == 2 && trimmed[1] == ':')
                return trimmed.Substring(0, 3);
            return trimmed.Substring(0, last == 0 ? 1 : last);
        }

        public static string Name(string path)
        {
            string trimmed = path.TrimEnd(Separators);
            return trimmed.Substring(trimmed.LastIndexOfAny(Separators) + 1);
        }
    }

    public static class LongPathDirectory
    {
        public static bool Exists(string path) { return Directory.Exists(WindowsPath.Map(path)); }
        public static void CreateDirectory(string path) { Directory.CreateDirectory(WindowsPath.Map(path)); }
        public static void Delete(string path, bool recursive) { Directory.Delete(WindowsPath.Map(path), recursive); }
        public static IEnumerable<string> GetFiles(string path, string searchPattern, SearchOption searchOption) { return WindowsPath.List(path, searchPattern, searchOption, true); }
        public static IEnumerable<string> GetDirectories(string path, string searchPattern, SearchOption searchOption) { return WindowsPath.List(path, searchPattern, searchOption, false); }
        public static IEnumerable<string> EnumerateDirectories(string path) { return WindowsPath.List(path, "*", SearchOption.TopDirectoryOnly, false); }
        public static string GetDirectoryName(string path) { return WindowsPath.DirectoryName(path); }
        public static string GetName(string path) { return WindowsPath.Name(path); }
        public static string GetFullName(string path) { return path; }
        public static FileAttributes GetAttributes(string path) { return File.GetAttributes(WindowsPath.Map(path)); }
        public static void SetAttributes(string path, FileAttributes attributes) { File.SetAttributes(WindowsPath.Map(path), attributes); }
        public static DateTime GetLastWriteTime(string path) { return Directory.GetLastWriteTime(WindowsPath.Map(path)); }
    }

    public static class LongPathFile
    {
        public static bool Exists(string path) { return File.Exists(WindowsPath.Map(path)); }
        public static void Copy(string sourcePath, string destinationPath, bool overwrite) { File.Copy(WindowsPath.Map(sourcePath), WindowsPath.Map(destinationPath), overwrite); }
        public static void Delete(string path) { File.Delete(WindowsPath.Map(path)); }
        public static long GetFileLength(string path) { return new FileInfo(WindowsPath.Map(path)).Length; }
        public static DateTime GetLastWriteTime(string path) { return File.GetLastWriteTime(WindowsPath.Map(path)); }
        public static FileAttributes GetAttributes(string path) { return File.GetAttributes(WindowsPath.Map(path)); }
        public static void SetAttributes(string path, FileAttributes attributes) { File.SetAttributes(WindowsPath.Map(path), attributes); }
        public static string GetFileDirectory(string path) { return WindowsPath.DirectoryName(path); }
        public static string GetName(string path) { return WindowsPath.Name(path); }
        public static string GetFullName(string path) { return path; }
        public static bool IsValidPath(string path) { return path.Length > 0 && path.IndexOfAny(Path.GetInvalidPathChars()) < 0; }
    }

    public static class Win32
    {
        /// <summary>Reads the free space of the disk that holds the mapped folder, in kernel32's order.</summary>
        public static bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes)
        {
            string mapped = Path.GetFullPath(WindowsPath.Map(lpDirectoryName));
            DriveInfo disk = DriveInfo.GetDrives().Where(d => mapped.StartsWith(d.Name)).OrderByDescending(d => d.Name.Length).First();
            lpFreeBytesAvailable = (ulong)disk.AvailableFreeSpace;
            lpTotalNumberOfBytes = (ulong)disk.TotalSize;
            lpTotalNumberOfFreeBytes = (ulong)disk.TotalFreeSpace;
            return true;
        }
    }
}
