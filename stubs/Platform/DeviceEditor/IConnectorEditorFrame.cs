// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IConnectorEditorFrame
    {
        event PELTELOR.ElreVia.DeviceObject.ParameterChangedEventHandler ParameterChanged;

        PELTELOR.ElreVia.Core.Objects.IEditor Editor { get; }

        event System.EventHandler OnlineStateChanged;

        PELTELOR.ElreVia.DeviceObject.IConnector GetConnector(int connectorId, bool writable);

        PELTELOR.ElreVia.DeviceObject.IDeviceObject GetAssociatedDeviceObject(bool arg0);
    }
}
