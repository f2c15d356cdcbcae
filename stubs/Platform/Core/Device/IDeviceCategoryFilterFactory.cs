// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceCategoryFilterFactory
    {
        bool Match(IMetaObjectStub mos, Guid typeGuid, out bool bSkip, AddDeviceContext addDeviceContext);
    }
}
