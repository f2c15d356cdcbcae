// Stand-in for the platform (declared from what its callers and implementers use): a factory of
// the FDT communication services of the devices it matches, and their protocol.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IFdtServiceFactory
    {
        bool GetMatch(IDeviceObject device);

        void GetSupportedProtocol(out Guid busCategory, out string busCategoryName, out string communicationType);
    }
}
