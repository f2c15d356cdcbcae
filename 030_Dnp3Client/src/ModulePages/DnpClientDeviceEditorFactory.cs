/*
 * Scores device objects so the editor framework can choose DnpClientDeviceEditor for them, and
 * creates that editor.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Dnp3.Client.ModulePages
{
    [TypeGuid("{e9b020f8-5bb4-4c90-85f4-2c925fd05c8c}")]
    public class DnpClientDeviceEditorFactory : IDeviceEditorFactory
    {
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            return new DnpClientDeviceEditor();
        }

        public int GetMatch(IDeviceObject deviceObject)
        {
            // Example: id "1026 8002" on a plain device identification scores 1000, while the same
            // id on a module identification, or any other id, gives -1.
            if (deviceObject.DeviceIdentification.Id == "1026 8002"
                && !(deviceObject.DeviceIdentification is PELTELOR.ElreVia.Core.Device.IModuleIdentification))
            {
                return 1000;
            }

            return -1;
        }
    }
}
