// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICommunicationSettings3 : PELTELOR.ElreVia.DeviceObject.ICommunicationSettings2
    {
        PELTELOR.ElreVia.Core.CommSettingFilterEnum CommunicationSettingFilter { get; set; }

        PELTELOR.ElreVia.Core.CommSettingSortingEnum CommunicationSettingSorting { get; set; }
    }
}
