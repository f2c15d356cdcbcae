// Stand-in for the platform's device repository: the additional files of a device description by
// their keys.
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceFileReferenceCollection : IRepositoryFileReferenceCollection
    {
        private readonly Dictionary<string, string> _files;

        public DeviceFileReferenceCollection(Dictionary<string, string> files)
        {
            _files = files;
        }

        public string[] FileRefKeys
        {
            get { return _files.Keys.ToArray(); }
        }

        public IRepositoryFileReference this[string stKey]
        {
            get
            {
                string stPath;
                return _files.TryGetValue(stKey, out stPath) ? new DeviceFileReference(stPath) : null;
            }
        }
    }
}
