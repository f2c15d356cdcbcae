// Stand-in for the platform: the OEM customization hook ("DeviceRepository",
// "HideConverterFactory") that hides a device description converter from the install dialog when
// it answers true.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public delegate bool HideConverterFactoryHandler(IDeviceDescriptionConverterFactory factory);
}
