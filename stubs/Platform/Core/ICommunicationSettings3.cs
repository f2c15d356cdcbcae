// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface ICommunicationSettings3 : ICommunicationSettings2
    {
        CommSettingFilterEnum CommunicationSettingFilter { get; set; }

        CommSettingSortingEnum CommunicationSettingSorting { get; set; }
    }
}
