// Stand-in for the platform's scanned connector: a plain record of the tags a device answered.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class ScanConnector : IScanConnector
    {
        private readonly Dictionary<ushort, byte[]> _tags = new Dictionary<ushort, byte[]>();

        public ScanConnector(int nModuleType)
        {
            ModuleType = nModuleType;
        }

        public int ModuleType { get; private set; }

        public IDictionary<ushort, byte[]> Tags
        {
            get { return _tags; }
        }
    }
}
