/*
 * Factory tagged with a fixed TypeGuid. It takes the GSDML converter's display name and file
 * filter from the Strings resources and returns a new GsdmlDeviceDescriptionConverter on each
 * Create call.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProfinetIO
{
    [TypeGuid("{6066AEF4-F19A-41ac-A249-721BDAE32D40}")]
    class GsdmlDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
    {
        #region IDeviceDescriptionConverterFactory Members

        public string Name
        {
            get { return Strings.GsdmlDeviceDescriptionConverter_Name; }
        }

        public IDeviceDescriptionConverter Create()
        {
            return new GsdmlDeviceDescriptionConverter();
        }

        public string FileFilter
        {
            get { return Strings.GsdmlDeviceDescriptionConverter_Filter; }
        }
        #endregion
    }
}
