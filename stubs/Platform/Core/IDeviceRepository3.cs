// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceRepository3 : IDeviceRepository2
    {

        event DescriptionEventHandler DescriptionUpdated;

        event DescriptionEventHandler DescriptionInstalled;

        event DescriptionEventHandler DescriptionUninstalled;
    }
}
