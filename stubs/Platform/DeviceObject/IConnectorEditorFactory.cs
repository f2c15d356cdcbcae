// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IConnectorEditorFactory
    {
        IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter);

        int GetMatch(IDeviceObject deviceObject, IConnector connector);
    }
}
