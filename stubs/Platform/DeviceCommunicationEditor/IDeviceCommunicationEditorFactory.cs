// Stand-in for the platform (declared from what its callers use): the factory of a device's
// communication editor, asked by the device editor how well it fits a device and to create it.
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public interface IDeviceCommunicationEditorFactory
    {
        int GetMatch(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject);

        PELTELOR.ElreVia.Core.Components.ICommunicationEditor Create(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject);
    }
}
