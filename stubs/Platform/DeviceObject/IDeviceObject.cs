// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.DeviceObject.IConnector> Connectors { get; }

        bool Disable { get; set; }

        PELTELOR.ElreVia.DeviceObject.IDeviceInfo DeviceInfo { get; }

        bool Exclude { get; set; }

        PELTELOR.ElreVia.DeviceObject.IDeviceAttributesCollection Attributes { get; }

        PELTELOR.ElreVia.Core.ICommunicationSettings CommunicationSettings { get; }

        bool AllowsDirectCommunication { get; }

        PELTELOR.ElreVia.DeviceObject.IParameterSet DeviceParameterSet { get; }

        PELTELOR.ElreVia.DeviceObject.ICustomItemList CustomItems { get; }

        System.Guid Namespace { get; }

        void GetFiltersForDevice(bool arg0, System.Collections.Generic.List<string> filterList, System.Collections.Generic.List<PELTELOR.ElreVia.Core.Device.IDeviceIdentification> allowedList);

        string[] GetPossibleInterfacesForInsert(int usedPlaces);

        PELTELOR.ElreVia.DeviceObject.IConnector GetRemoteDeviceConnector();

        object GetCanOpenManagerDevice();

        PELTELOR.ElreVia.DeviceObject.IConnector GetCANManagerConnector();

        object GetSupportedFunctions();
    }
}
