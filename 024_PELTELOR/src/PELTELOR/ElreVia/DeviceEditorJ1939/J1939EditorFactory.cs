/*
 * Chooses and creates the J1939 editor for a connector from its ModuleType: manager connectors get
 * J1939ManagerConnectorEditor and device connectors get J1939DeviceConnectorEditor. GetMatch
 * reports 1000 for both types and -1 for any other, and Create returns null for other types.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    [TypeGuid("{585CEBC8-8E34-4987-810F-04A2A9A996D5}")]
    public class J1939EditorFactory : IConnectorEditorFactory
    {
        public int GetMatch(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, PELTELOR.ElreVia.DeviceObject.IConnector connector)
        {
            // The device object is not consulted; the connector's module type alone decides.
            if (connector.ModuleType == J1939Constants.MANAGER_TYPE || connector.ModuleType == J1939Constants.DEVICE_TYPE)
                return 1000;
            else
                return -1;
            
        }

        public PELTELOR.ElreVia.DeviceEditor.IConnectorEditor Create(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, PELTELOR.ElreVia.DeviceObject.IConnector connector, HideParameterDelegate paramFilter)
        {
            if (connector.ModuleType == J1939Constants.MANAGER_TYPE)
                return new J1939ManagerConnectorEditor();
            else if (connector.ModuleType == J1939Constants.DEVICE_TYPE)
                return new J1939DeviceConnectorEditor();

            return null;
        }
    }
}
