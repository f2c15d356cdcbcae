// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IParameter13 : PELTELOR.ElreVia.DeviceObject.IParameter12
    {
        string DriverSpecific { get; set; }

        string UserComment { get; set; }

        PELTELOR.ElreVia.DeviceObject.ChannelType ChannelType { get; }

        void SetDescription(PELTELOR.ElreVia.DeviceObject.IStringRef desRef);
    }
}
