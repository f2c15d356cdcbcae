// Stand-in for the platform: the OEM customization hook ("DeviceRepository", "ImportDevice") that
// may veto importing a device description; it answers false to refuse it.
using System.IO;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Device
{
    public delegate bool ImportDeviceDelegate(Stream stream, IRepositorySource src, string stSourcePath);
}
