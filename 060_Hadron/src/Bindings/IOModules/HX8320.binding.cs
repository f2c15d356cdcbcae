/*
 * Declares two bindings for the 074B HX8320 device. One is a mapping class with an empty body,
 * driven only by its attributes and IOMappingAbstract. The other binds parameter ids 0x61001000
 * and 0x61001001 to RackNumber and CableType.
 */
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.DeviceBinding;
using ImportExport.Attributes;

namespace Hadron.Bindings.IOModules
{
    #region HX8320

    [DeviceExportable("HX8320_Mappings", true)]
    [DeviceBind("074B HX8320", "")]
    [ConnectorBind("Pelrito.WHSB")]
    [IOMappingBind(0x02000002, 1)]
    public class HX8320MappingBinding : IOMappingAbstract
    {
    }

    [DeviceExportable("HX8320_Parameters", true)]
    [DeviceBind("074B HX8320", "")]
    [ConnectorBind("Pelrito.WHSB")]
    public class HX8320ParametersBinding : IDeviceBinding
    {
        [ParameterBind(0x61001000, "Value"), Exportable] public int RackNumber { get; set; }
        [ParameterBind(0x61001001, "Value"), Exportable] public CableTypeEnum CableType { get; set; }


        /// <summary>
        /// Stays null until SetDeviceBinding stores a meta object, and each later call overwrites
        /// it.
        /// </summary>
        public IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }
    }

    #endregion
}
