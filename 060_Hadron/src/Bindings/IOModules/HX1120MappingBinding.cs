/*
 * Attribute-only I/O mapping binding for device "074B HX1120"; its behaviour is inherited from
 * IOMappingAbstract.
 */
using CodeBase.DeviceBinding;
using ImportExport.Attributes;

namespace Hadron.Bindings.IOModules
{
    [DeviceBind("074B HX1120", "")]
    [ConnectorBind("Pelrito.WHSB")]
    [IOMappingBind(0x02000002, 4)]
    [DeviceExportable("HX1120_Mappings")]
    public class HX1120MappingBinding : IOMappingAbstract
    {
    }
}
