// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public class ParamChannelInfo
    {
        public ParamChannelInfo()
        {
        }
        public AccessRight accessRight { get; set; }

        public string type { get; set; }

        public int paramID { get; set; }
    }
}
