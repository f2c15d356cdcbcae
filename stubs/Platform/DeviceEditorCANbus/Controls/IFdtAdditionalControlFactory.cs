// Stand-in for the platform (declared from what its callers and implementers use): a factory of the
// control that the FDT view of a device shows beside the DTM's user interface for a connector.
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
    public interface IFdtAdditionalControlFactory
    {
        /// <summary>The factory's score for the connector; below 0 when it gives no control.</summary>
        int GetMatch(IDeviceObject deviceObject, IConnector connector);

        IFdtAdditionalControl GetAdditionalControl(IConnector connector, IConnectorEditorFrame connEditorFrame);
    }
}
