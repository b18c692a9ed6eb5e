// Stand-in for the USBDetector library: Detector lists the USB disks' drive letters and ServerEnum
// enumerates the Windows network. This machine has no USB disks with drive letters and no Windows
// network, so getDrives lists none and ServerEnum enumerates nothing.
using System.Collections;
using System.Collections.Generic;

namespace USBDetector
{
    public static class Detector
    {
        public static List<string> getDrives()
        {
            return new List<string>();
        }
    }

    public enum ResourceScope { RESOURCE_GLOBALNET }
    public enum ResourceType { RESOURCETYPE_DISK }
    public enum ResourceUsage { RESOURCEUSAGE_ALL }
    public enum ResourceDisplayType { RESOURCEDISPLAYTYPE_NETWORK, RESOURCEDISPLAYTYPE_SERVER }

    public class ServerEnum : IEnumerable
    {
        private readonly List<string> _resources = new List<string>();

        public ServerEnum(ResourceScope scope, ResourceType type, ResourceUsage usage, ResourceDisplayType displayType, string remoteName)
        {
        }

        public IEnumerator GetEnumerator()
        {
            return _resources.GetEnumerator();
        }
    }
}
