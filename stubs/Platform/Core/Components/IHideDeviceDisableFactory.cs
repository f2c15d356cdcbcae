// Stand-in for the platform (declared from what its callers and implementers use): a factory that
// decides for the devices it matches whether their "disable" switch is hidden.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IHideDeviceDisableFactory
    {
        int GetMatch(IMetaObject mo);

        bool HideDisableDevice(IMetaObject mo);
    }
}
