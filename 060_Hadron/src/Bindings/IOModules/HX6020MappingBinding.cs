/*
 * Attribute-only I/O mapping binding for "074B HX6020"; the same device name also binds
 * HX6020ParametersBinding, which holds the per-channel parameters.
 */
using CodeBase.DeviceBinding;
using ImportExport.Attributes;
using Microsoft.Win32;

namespace Hadron.Bindings.IOModules
{
    [DeviceBind("074B HX6020", "")]
    [ConnectorBind("Pelrito.WHSB")]
    [DeviceExportable("HX6020_Mappings")]
    [IOMappingBind(0x02000002, 8)]
    public class HX6020MappingBinding : IOMappingAbstract
    {
    }
}
