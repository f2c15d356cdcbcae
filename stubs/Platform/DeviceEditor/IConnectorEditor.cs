// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IConnectorEditor
    {
        PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFrame ConnectorEditorFrame { get; }

        int ConnectorId { get; }

        PELTELOR.ElreVia.DeviceEditor.HideParameterDelegate GetParameterFilter();
    }
}
