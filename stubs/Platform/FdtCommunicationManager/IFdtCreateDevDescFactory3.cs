// Stand-in for the platform (declared from what its callers and implementers use): the bus address
// of a device of the factory's protocol, as the FDT view shows and sets it.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    public interface IFdtCreateDevDescFactory3 : IFdtCreateDevDescFactory2
    {
        bool IsPrimaryFactory { get; }

        string BusSpecificAddressName { get; }

        bool ValidateBusAddress(string stBusAddress);

        void SetBusAddressToDeviceObject(IParameterSet2 paramSet, string stBusAddress);

        string GetCurrentBusAddressFromDeviceObject(int nProjectHandle, Guid objectGuid);
    }
}
