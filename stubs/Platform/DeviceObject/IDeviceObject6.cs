// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject6 : PELTELOR.ElreVia.DeviceObject.IDeviceObject5
    {
        string UserManagement { get; set; }

        string RightsManagement { get; set; }

        PELTELOR.ElreVia.Core.Objects.IStringTable2 StringTable { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        PELTELOR.ElreVia.Core.ICommunicationSettings CommunicationSettings { get; }
    }
}
