// Stand-in for the platform (declared from what its callers and implementers use): a factory of an
// additional control on the status page of the devices it matches.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IStatusPageAdditionalControlFactory
    {
        bool GetMatch(IDeviceObject deviceObject, IConnector connector);

        IStatusPageAdditionalControl GetAddtionalControl(IDeviceObject deviceObject, IConnector connector);
    }
}
