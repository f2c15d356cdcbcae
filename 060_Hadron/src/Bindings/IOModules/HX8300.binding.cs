/*
 * Declares two bindings for the 074B HX8300 device. One is a mapping class whose body is empty, so
 * everything it does comes from its attributes and IOMappingAbstract. The other binds two
 * consecutive parameter ids, 0x61001000 and 0x61001001.
 */
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.DeviceBinding;
using ImportExport.Attributes;

namespace Hadron.Bindings.IOModules
{
    #region HX8300

    [DeviceExportable("HX8300_Mappings", true)]
    [DeviceBind("074B HX8300", "")]
    [ConnectorBind("Pelrito.WHSB")]
    [IOMappingBind(0x02000002, 1)]
    public class HX8300MappingBinding : IOMappingAbstract
    {
    }

    [DeviceExportable("HX8300_Parameters", true)]
    [DeviceBind("074B HX8300", "")]
    [ConnectorBind("Pelrito.WHSB")]
    public class HX8300ParametersBinding : IDeviceBinding
    {
        [ParameterBind(0x61001000, "Value"), Exportable] public int RackNumber { get; set; }
        [ParameterBind(0x61001001, "Value"), Exportable] public CableTypeEnum CableType { get; set; }

        
        /// <summary>
        /// Null until SetDeviceBinding assigns it, and that method accepts null without checking.
        /// </summary>
        public IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }
    }

    #endregion
}
