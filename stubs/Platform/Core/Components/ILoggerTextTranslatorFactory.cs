// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ILoggerTextTranslatorFactory
    {
        PELTELOR.ElreVia.Logging.ILoggerTextTranslator CreateLoggerTextTranslator(PELTELOR.ElreVia.DeviceObject.IDeviceObject3 devObj);
    }
}
