// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// Both constructors in this stub drop their arguments, so every property stays at its default
    /// until it is set.
    /// </summary>
    public class FavoriteData
    {
        public FavoriteData(string id, DeviceTrackingMode mode, string addr)
        {
        }

        public FavoriteData(string name, List<Tuple<string, string>> descriptions, DeviceTrackingMode addDeviceMode, Guid gatewayGuid, string elreviaAddress)
        {
        }
        public IList<Tuple<string, string>> Descriptions { get; set; }

        public DeviceTrackingMode AddDeviceMode { get; set; }

        public Guid Gateway { get; set; }

        public string ElreviaAddress { get; set; }

        public string Identifier { get; set; }
    }
}
