// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.FdtIntegration
{
    public interface IFdtIntegration2 : IFdtIntegration
    {
        void SetDtmOffline(object projectHandle, Guid guidTopLevelDeviceObject);
    }
}
