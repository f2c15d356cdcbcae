// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject10 : IDeviceObject9
    {

        List<IIOTaskUsage> GetTaskMappings(Guid io);
    }
}
