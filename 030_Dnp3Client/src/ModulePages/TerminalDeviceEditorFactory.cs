/*
 * Lets the editor framework pick TerminalDeviceEditor. GetMatch scores 1000 for one exact device
 * ID whose module identification has ModuleId "1", and -1 otherwise.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace Dnp3.Client.ModulePages
{
    [TypeGuid("{530984a0-b986-4223-850b-465f12841821}")]
    public class TerminalDeviceEditorFactory : IDeviceEditorFactory
    {
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            // Neither the device object nor the parameter filter is used, so every editor created
            // here is identical.
            return new TerminalDeviceEditor();
        }

        public Int32 GetMatch(IDeviceObject deviceObject)
        {
            IModuleIdentification modId = deviceObject.DeviceIdentification as IModuleIdentification;

            // Matching needs all three checks. For example, the right Id with ModuleId "2", or an
            // identification that does not implement IModuleIdentification, returns -1.
            if (deviceObject.DeviceIdentification.Id != "1026 8002" || modId == null || modId.ModuleId != "1")
                return -1;

            return 1000;
        }
    }
}
