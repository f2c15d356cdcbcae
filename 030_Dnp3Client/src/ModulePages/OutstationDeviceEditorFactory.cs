using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Dnp3.Client.ModulePages
{
    /// <summary>
    ///  Factory for an Editor Frame.
    /// </summary>
    [TypeGuid("{03e670e3-0d13-427b-ac6c-401dc0e25725}")]
    public class OutstationDeviceEditorFactory : IDeviceEditorFactory
    {
        /// <summary>
        ///  Create the OutstationDeviceEditor object.
        /// </summary>
        /// <param name="deviceObject">The device object.</param>
        /// <param name="paramFilter">Parameter required for method signature.</param>
        /// <returns>OutstationDeviceEditor.</returns>
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            // Both arguments are ignored; every call returns a new editor.
            return new OutstationDeviceEditor();
        }

        /// <summary>
        ///  Get the editor match result.
        /// </summary>
        /// <param name="deviceObject">The device object.</param>
        /// <returns>1000 if the identification match with the editor, otherwise return -1.</returns>
        public int GetMatch(IDeviceObject deviceObject)
        {
            // "as" yields null when the identification is not a module identification; the null
            // test below guards ModuleId.
            var moduleIdentification = deviceObject.DeviceIdentification as IModuleIdentification;
            // All three conditions must hold. Both strings are compared exactly, so the module id
            // must be "0".
            if (deviceObject.DeviceIdentification.Id == "1026 8002" &&
                moduleIdentification != null &&
                moduleIdentification.ModuleId == "0")
            {
                return 1000;
            }

            // -1 means this factory does not handle the device.
            return -1;
        }
    }
}
