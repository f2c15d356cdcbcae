// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IConnectorEditor
    {
        IConnectorEditorFrame ConnectorEditorFrame { get; }

        int ConnectorId { get; }

        HideParameterDelegate GetParameterFilter();
    }
}
