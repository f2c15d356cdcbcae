// Stand-in for the platform's device repository: a file that a device description names (such as
// the EDS of a CANopen device), found beside the description.
using System.IO;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceFileReference : IRepositoryFileReference2
    {
        public DeviceFileReference(string stPath)
        {
            GetFilePath = stPath;
        }

        public string Name
        {
            get { return Path.GetFileName(GetFilePath); }
        }

        public string GetFilePath { get; private set; }

        public Stream OpenFileStream()
        {
            return File.OpenRead(GetFilePath);
        }
    }
}
