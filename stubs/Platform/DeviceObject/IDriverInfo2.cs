// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDriverInfo2 : IDriverInfo
    {
        Guid IoApplication { get; }

        long GetPositionId(int arg0);
    }
}
