// Stand-in for the controller's fieldbus scan service (a device, so a plain in-process stand-in
// on this machine): the system instance for ICustomScanService. It connects to any controller
// device and answers a scan with the devices put on its network in memory (each a scanned
// connector with the tags the device would answer), in the order they were put there.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    [SystemInterface("PELTELOR.ElreVia.Core.ICustomScanService")]
    public class FieldbusScanService : ICustomScanService
    {
        static readonly List<IScanConnector> s_network = new List<IScanConnector>();

        IDeviceObject _master;

        /// <summary>The devices on the network, in the order a scan finds them.</summary>
        public static List<IScanConnector> Network
        {
            get { return s_network; }
        }

        public bool Connect(IDeviceObject master)
        {
            _master = master;
            return master != null;
        }

        /// <summary>The scan answer is read by ParseScanResult; no service reader is needed.</summary>
        public IServiceReader OpenScanService(int nServiceGroup)
        {
            return null;
        }

        /// <summary>A copy of each device on the network (connected to a controller only).</summary>
        public List<IScanConnector> ParseScanResult(IServiceReader svcReader)
        {
            var result = new List<IScanConnector>();
            if (_master == null)
                return result;
            foreach (IScanConnector device in s_network)
            {
                var copy = new ScanConnector(device.ModuleType);
                foreach (KeyValuePair<ushort, byte[]> tag in device.Tags)
                    copy.Tags[tag.Key] = tag.Value.ToArray();
                result.Add(copy);
            }
            return result;
        }

        public void Disconnect()
        {
            _master = null;
        }

        public void Dispose()
        {
            Disconnect();
        }
    }
}
