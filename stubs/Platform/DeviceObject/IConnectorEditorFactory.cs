// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IConnectorEditorFactory
    {
        PELTELOR.ElreVia.DeviceEditor.IConnectorEditor Create(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, PELTELOR.ElreVia.DeviceObject.IConnector connector, PELTELOR.ElreVia.DeviceEditor.HideParameterDelegate paramFilter);

        int GetMatch(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, PELTELOR.ElreVia.DeviceObject.IConnector connector);
    }
}
