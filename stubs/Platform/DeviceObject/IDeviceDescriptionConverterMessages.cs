// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceDescriptionConverterMessages
    {
        System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.ConverterMessage> Messages { get; }
    }
}
