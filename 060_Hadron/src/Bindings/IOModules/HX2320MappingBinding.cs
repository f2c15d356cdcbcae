/*
 * Attribute-only I/O mapping binding for "074B HX2320"; both IOMappingBind arguments differ from
 * those of HX1120.
 */
using CodeBase.DeviceBinding;
using ImportExport.Attributes;

namespace Hadron.Bindings.IOModules
{
    [DeviceBind("074B HX2320", "")]
    [ConnectorBind("Pelrito.WHSB")]
    [IOMappingBind(0x01000002, 2)]
    [DeviceExportable("HX2320_Mappings")]
    public class HX2320MappingBinding : IOMappingAbstract
    {
    }
}
