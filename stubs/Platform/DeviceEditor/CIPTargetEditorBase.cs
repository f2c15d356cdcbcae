// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceEditor
{
    public class CIPTargetEditorBase
    {
        public object device { get; set; }

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        public IDeviceOptions DeviceOptions { get; set; }
    }
}
