using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// LoggerTextTranslatorFactory is necessary for plugin hosting.
    /// It is responsible to create an instance of the component LoggerTextTranslator.
    /// </summary>
    [TypeGuid("{9B0A3E3E-17E2-43b7-9915-7E4F7F52D885}")]
    class LoggerTextTranslatorFactory : ILoggerTextTranslatorFactory
    {
        #region ILoggerTextTranslatorFactory Members

        /// <summary>
        /// Returns null for a null device, so callers must handle a missing translator.
        /// </summary>
        public ILoggerTextTranslator CreateLoggerTextTranslator(IDeviceObject3 device)
        {
            if (device != null)
                return new LoggerTextTranslator(device);
            else 
                return null;
        }

        #endregion
    }
}
