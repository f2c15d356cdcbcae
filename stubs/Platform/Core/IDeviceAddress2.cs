// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceAddress2 : PELTELOR.ElreVia.Core.Online.IDeviceAddress
    {
        string VolatileNodeName { get; set; }
    }
}
