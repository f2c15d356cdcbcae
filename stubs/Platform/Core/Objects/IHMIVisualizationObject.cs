// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IHMIVisualizationObject
    {
        PELTELOR.ElreVia.Core.Device.IDeviceIdentification HMIDeviceIdentification { get; }
    }
}
