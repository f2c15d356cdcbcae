// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FavoriteData
    {
        public FavoriteData(string id, PELTELOR.ElreVia.Core.Device.DeviceTrackingMode mode, string addr)
        {
        }

        public FavoriteData(string name, System.Collections.Generic.List<System.Tuple<string, string>> tlDict, PELTELOR.ElreVia.Core.Device.DeviceTrackingMode systemPath, System.Guid gatewayGuid, string empty)
        {
        }
        public System.Collections.Generic.IList<System.Tuple<string, string>> Descriptions { get; set; }

        public PELTELOR.ElreVia.Core.Device.DeviceTrackingMode AddDeviceMode { get; set; }

        public System.Guid Gateway { get; set; }

        public string ElreviaAddress { get; set; }

        public string Identifier { get; set; }
    }
}
