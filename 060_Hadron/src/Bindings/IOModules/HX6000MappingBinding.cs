/*
 * Attribute-only I/O mapping binding for "074B HX6000"; it shares HX1120's first IOMappingBind
 * argument but passes 32 instead of 4.
 */
using CodeBase.DeviceBinding;
using ImportExport.Attributes;

namespace Hadron.Bindings.IOModules
{
    [DeviceBind("074B HX6000", "")]
    [ConnectorBind("Pelrito.WHSB")]
    [IOMappingBind(0x02000002, 32)]
    [DeviceExportable("HX6000_Mappings")]
    public class HX6000MappingBinding : IOMappingAbstract
    {
    }
}
