using System.Security.Permissions;

namespace AutomaticUSBBackup
{
    public static class BackupDirectoryPermission
    {
        /// <summary>
        /// Grants this program read access to a folder that the file tree lists, for the backup.
        /// </summary>
        public static void SetPermission(string folder)
        {
            FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.Read | FileIOPermissionAccess.PathDiscovery, folder);
            permission.Assert();
        }
    }
}
