// Stand-in for the platform's scanned connector (declared from what its callers use): what a
// fieldbus scan found of one device, as the tags of its scan answer (tag id, data).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IScanConnector
    {
        /// <summary>The module type of the connector the device answered on (81: a PROFINET IO device).</summary>
        int ModuleType { get; }

        IDictionary<ushort, byte[]> Tags { get; }
    }
}
