// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public class CIPTargetEditorBase
    {
        public object device { get; set; }

        public PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        public PELTELOR.ElreVia.DeviceEditor.IDeviceOptions DeviceOptions { get; set; }
    }
}
