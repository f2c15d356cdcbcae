// Stand-in for the platform (declared from what its callers use): the customization callback
// that may suppress a change of a modular EtherCAT device (true suppresses it).
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    public delegate bool SuppressCallModularChange(int nProjectHandle, System.Guid objectGuid, PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification);
}
