/*
 * Gives backup code one set of file operations that work either on a password-protected zip file
 * named archive.zip inside the archive root, or on a plain folder tree under that root. Each
 * method checks _isCompressedArchive and goes to the zip wrapper or to the long-path file APIs.
 * Callers pass full paths that begin with the root. In zip mode, StripArchivePath cuts the root
 * off to get the entry name. Zip results have the root added back and their slashes turned into
 * backslashes, so both modes return the same kind of path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Experimental.IO;
using ZipEncrypt;

namespace AutomaticUSBBackup
{
    public class Archive
    {
        /// <summary>
        /// When true, every operation goes to the zip file; when false, to the folder tree at
        /// _path. The constructor sets it and only DetermineArchiveType changes it.
        /// </summary>
        private bool _isCompressedArchive;
        /// <summary>
        /// Archive root. Zip results are built as _path plus the entry name with no separator
        /// added, so the root needs its trailing backslash for those paths to be well formed.
        /// </summary>
        private string _path;
        /// <summary>
        /// Only constructed in compressed mode; it stays null for a plain-folder archive.
        /// </summary>
        private ZipArchive _zipArchive;

        /// <summary>
        /// Compressed mode opens archive.zip directly inside the root with the given password.
        /// Plain mode makes sure the root folder exists, so later copies into it don't fail on a
        /// missing root.
        /// </summary>
        public Archive(string archivePath, bool isCompressedArchive, string password)
        {
            _path = archivePath;
            _isCompressedArchive = isCompressedArchive;
            if (isCompressedArchive)
                _zipArchive = new ZipArchive(_path + Settings._COMPRESSED_ARCHIVE_FILE_NAME, password);
            else
            {
                if (!LongPathDirectory.Exists(_path))
                    LongPathDirectory.CreateDirectory(_path);
            }
        }
        // First, this is determined elsewhere. This is just a kludge to not throw an exception in this function.
        public void DetermineArchiveType()
        {
            // Forces plain-folder mode, so every later call takes the file-system branch. Any
            // _zipArchive already opened is left as it is.
            _isCompressedArchive = false;
        }

        #region Archive Specific Functions

        public List<string> GetFiles(string initialDir, SearchOption so)
        {
            if (_isCompressedArchive)
            {
                var S = new List<string>();
                string stripped = StripArchivePath(initialDir);
                // A non-empty relative folder gets a trailing backslash so the zip query names a
                // folder; for example "Docs" becomes "Docs\". An empty string, meaning the archive
                // root, stays empty.
                if (!stripped.EndsWith(@"\") && (stripped.Length > 0))
                    stripped += @"\";
                foreach (var file in _zipArchive.GetFiles(stripped, so))
                {
                    // Zip entry names come back relative and may use forward slashes. They are
                    // turned into full backslash paths under the root.
                    S.Add(_path + ConvertForwardSlashesToBackSlashes(file));
                }
                return S;
            }
            else
            {
                var S = new List<string>();
                // initialDir is re-rooted through StripArchivePath. A path no longer than the root
                // strips to "" and lists the root itself.
                string convertedInitialDirName = _path + StripArchivePath(initialDir);
                // A missing folder yields an empty list rather than an exception.
                if (LongPathDirectory.Exists(convertedInitialDirName))
                {
                    S.AddRange(LongPathDirectory.GetFiles(convertedInitialDirName, "*", so));
                }
                return S;
            }
        }
        public List<string> GetDirectories(string initialDir, SearchOption so)
        {
            if (_isCompressedArchive)
            {
                var S = new List<string>();
                string stripped = StripArchivePath(initialDir);
                if (!stripped.EndsWith(@"\") && (stripped.Length > 0))
                    stripped += @"\";
                var qDirs = _zipArchive.GetDirectories(stripped, so);
                foreach (var dir in qDirs)
                {
                    S.Add(_path + ConvertForwardSlashesToBackSlashes(dir));
                }
                return S;
            }
            else
            {
                var S = new List<string>();
                // As in GetFiles, a missing folder gives an empty list, and a path no longer than
                // the root lists the root.
                if (LongPathDirectory.Exists(_path + StripArchivePath(initialDir)))
                    S.AddRange(LongPathDirectory.GetDirectories(_path + StripArchivePath(initialDir), "*", so));
                return S;
            }
        }
        public bool FileExists(string file)
        {
            // Zip mode looks up the stripped entry name, while plain mode checks the full path as
            // given, so callers pass full paths in both modes.
            if (_isCompressedArchive)
                return _zipArchive.FileExists(StripArchivePath(file));
            else
                return LongPathFile.Exists(file);
        }
        public bool DirectoryExists(string directory)
        {
            if (_isCompressedArchive)
                return _zipArchive.DirectoryExists(StripArchivePath(directory));
            else
                return LongPathDirectory.Exists(directory);
        }
        // Expects the full path of the file.
        public long FileLength(string path)
        {
            if (_isCompressedArchive)
                return _zipArchive.FileLength(StripArchivePath(path));
            else
            {
                return LongPathFile.GetFileLength(path);
            }
        }
        public void CreateDirectory(string path)
        {
            if (_isCompressedArchive)
                _zipArchive.AddDirectory(StripArchivePath(path));
            else
            {
                if (!LongPathDirectory.Exists(path))
                    LongPathDirectory.CreateDirectory(path);
            }
        }
        /// <summary>
        /// Any exception from either branch is caught and reported as false instead of being
        /// thrown.
        /// </summary>
        public bool CopyFileInto(string source, string destinationInArchive, bool overwrite)
        {
            try
            {
                if (_isCompressedArchive)
                    _zipArchive.AddFile(source, LongPathDirectory.GetDirectoryName(StripArchivePath(destinationInArchive)) + @"\", overwrite);
                else
                    LongPathFile.Copy(source, destinationInArchive, overwrite);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public bool CopyFileOutOf(string fileToCopy, string destFile, bool overwrite)
        {
            try
            {
                if (_isCompressedArchive)
                {
                    _zipArchive.Extract(StripArchivePath(fileToCopy), destFile, overwrite);
                }
                else
                {
                    // Plain mode creates the destination folder first, so the copy doesn't fail on
                    // a missing parent.
                    var dir = LongPathFile.GetFileDirectory(destFile);
                    if (!LongPathDirectory.Exists(dir))
                        LongPathDirectory.CreateDirectory(dir);
                    LongPathFile.Copy(fileToCopy, destFile, overwrite);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public void CopyDirectoryInto()
        {

        }
        public void DeleteDirectory(string directory)
        {
            if (_isCompressedArchive)
                _zipArchive.RemoveDirectory(StripArchivePath(directory));
            else
            {
                // Attributes such as read-only are reset across the tree first, so the recursive
                // delete can remove every file.
                FileUtils.SetDirectoryAllFileAttribute(directory, FileAttributes.Normal);
                LongPathDirectory.Delete(directory, true);
            }
        }
        public DateTime GetDateOfFile(string file)
        {
            if (_isCompressedArchive)
                return _zipArchive.GetDate(StripArchivePath(file));
            else
                return LongPathFile.GetLastWriteTime(file);
        }
        public void Delete(string fileToDelete)
        {
            if (_isCompressedArchive)
                _zipArchive.RemoveFile(StripArchivePath(fileToDelete));
            else
            {
                // The attributes are reset first, so a read-only file can still be deleted.
                LongPathFile.SetAttributes(fileToDelete, FileAttributes.Normal);
                LongPathFile.Delete(fileToDelete);
            }
        }
        #endregion
        // Strips the project base path so only left with path relative to project base path.
        internal string StripArchivePath(string path)
        {
            // Cuts the root off by length only, without checking the prefix. Example: with root
            // "E:\BackupUSBArchive\" (20 chars), "E:\BackupUSBArchive\Docs\a.txt" becomes
            // "Docs\a.txt". A path of equal or shorter length gives "".
            if (path.Length >= _path.Length)
            {
                return path.Substring(_path.Length);
            }
            else
                return "";
        }

        /// <summary>
        /// Removes archive.zip and every top-level subfolder of the root with its contents. Loose
        /// files in the root other than archive.zip are kept, and so is the root folder itself.
        /// </summary>
        internal void DeleteArchive()
        {
            if (LongPathFile.Exists(_path + Settings._COMPRESSED_ARCHIVE_FILE_NAME))
            {
                LongPathFile.SetAttributes(_path + Settings._COMPRESSED_ARCHIVE_FILE_NAME, FileAttributes.Normal);
                LongPathFile.Delete(_path + Settings._COMPRESSED_ARCHIVE_FILE_NAME);
            }
            // Now delete the other directories in the root directory
            var temp = LongPathDirectory.GetDirectories(_path, "*", SearchOption.TopDirectoryOnly);
            foreach (var S in temp)
            {
                FileUtils.SetDirectoryAllFileAttribute(S, FileAttributes.Normal);
                LongPathDirectory.Delete(S, true);
            }
        }
        /// <summary>
        /// Turns zip entry names into Windows-style paths before the root is prefixed.
        /// </summary>
        internal string ConvertForwardSlashesToBackSlashes(string S)
        {
            return S.Replace(@"/", @"\");
        }
        internal string ConvertBackSlashesToForwardSlashes(string S)
        {
            return S.Replace(@"\", @"/");
        }
    }
}
