// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Logging;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ILoggerTextTranslatorFactory
    {
        ILoggerTextTranslator CreateLoggerTextTranslator(IDeviceObject3 devObj);
    }
}
