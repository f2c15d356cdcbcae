// Stand-in for the platform (declared from what its callers and implementers use): an additional
// control that a part gives for a connector of a device, shown on the device editor's status page.
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IStatusPageAdditionalControl
    {
        int ConnectorId { get; set; }

        IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        UserControl GetControl();
    }
}
