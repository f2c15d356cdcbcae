using CmpDevice;
using CmpDeviceMapping;
using CmpDeviceServices;
using CmpDeviceSlaveInfo;
using CodeBase.DeviceBinding;
using Hadron.Devices;
using Hadron.Devices.Module;
using ImportExport.Attributes;
using IoManager;
using Evsatro.Devices.ModuleBindings;
using Evsatro.Devices.ModuleBindings.Enums;
using Evsatro.Devices.ParameterObjects;
using Evsatro.Devices.TerminalObject;

namespace Hadron.Bindings.IOModules
{
    /// <summary>
    /// The mapping body comes entirely from IOMappingAbstract; this module differs only by the
    /// attribute arguments. The device string must match the one the engineering tool uses for the
    /// module, or the binding is never applied.
    /// </summary>
    [DeviceBind("074B HX6000", "")]
    [ConnectorBind("Pelrito.WHSB")]
    [IOMappingBind(0x02000002, 32)]
    [DeviceExportable("HX6000_Mappings")]
    public class HX6000MappingBinding : IOMappingAbstract
    {
    }
}
