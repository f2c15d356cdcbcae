// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject : IObject
    {

        IDeviceIdentification DeviceIdentification { get; }

        IConnectorCollection Connectors { get; }

        bool Disable { get; set; }

        IDeviceInfo DeviceInfo { get; }

        bool Exclude { get; set; }

        IDeviceAttributesCollection Attributes { get; }

        ICommunicationSettings CommunicationSettings { get; }

        bool AllowsDirectCommunication { get; }

        IParameterSet DeviceParameterSet { get; }

        ICustomItemList CustomItems { get; }

        void GetFiltersForDevice(bool arg0, List<string> filterList, List<IDeviceIdentification> allowedList);

        string[] GetPossibleInterfacesForInsert(int usedPlaces);
    }
}
