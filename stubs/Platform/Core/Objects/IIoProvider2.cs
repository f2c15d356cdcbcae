// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IIoProvider2 : IIoProvider
    {
        IDriverInfo DriverInfo { get; }
    }
}
