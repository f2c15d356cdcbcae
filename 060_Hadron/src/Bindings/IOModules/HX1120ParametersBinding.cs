/*
 * Describes the default parameters of an 074B HX1120 device on the Pelrito.WHSB connector purely
 * through attributes, and marks the class exportable under the name HX1120_Parameters. Each
 * InEvtInputNN Boolean binds bit NN of parameter 1627394064, and each InFltInputNN binds bit NN of
 * parameter 1627394065; for example, InEvtInput05 maps to Value/Bit5 of the first. The suffixes
 * run from 00 to 31, so every bit of both parameters is claimed exactly once. InFltTimeConstValue
 * takes the whole Value of parameter 1627394066 as an Int32. The class never reads or writes these
 * properties itself, so editing a name, ID or path silently changes what is bound.
 */
using CodeBase.DeviceBinding;
using ImportExport.Attributes;
using System;

namespace Hadron.Bindings.IOModules
{
    /// <summary>
    /// Device binding class for: 074B HX1120; Default Parameters
    /// </summary>
    [DeviceExportable("HX1120_Parameters", true)]
    [DeviceBind("074B HX1120", "")]
    [ConnectorBind("Pelrito.WHSB")]
    public class HX1120ParametersBinding : IDeviceBinding
    {
        /// <summary>
        /// Stores the metaobject and does nothing else. Unlike DeviceDataBinding, it has no mapping
        /// variable to pass the metaobject on to, and it touches none of the 65 parameter
        /// properties, so they keep whatever values they already hold. A second call replaces the
        /// stored reference, and a null argument is stored as given.
        /// </summary>
        public void SetDeviceBinding(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }

        /// <summary>
        /// Stays null from construction until SetDeviceBinding runs, because the setter is private
        /// and that method is its only writer. Unlike the parameter properties, it carries neither
        /// Exportable nor ParameterBind.
        /// </summary>
        public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; private set; }

        // InEvtInput00
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit0")]
        public Boolean InEvtInput00 { get; set; }

        // InEvtInput01
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit1")]
        public Boolean InEvtInput01 { get; set; }

        // InEvtInput02
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit2")]
        public Boolean InEvtInput02 { get; set; }

        // InEvtInput03
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit3")]
        public Boolean InEvtInput03 { get; set; }

        // InEvtInput04
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit4")]
        public Boolean InEvtInput04 { get; set; }

        // InEvtInput05
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit5")]
        public Boolean InEvtInput05 { get; set; }

        // InEvtInput06
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit6")]
        public Boolean InEvtInput06 { get; set; }

        // InEvtInput07
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit7")]
        public Boolean InEvtInput07 { get; set; }

        // InEvtInput08
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit8")]
        public Boolean InEvtInput08 { get; set; }

        // InEvtInput09
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit9")]
        public Boolean InEvtInput09 { get; set; }

        // InEvtInput10
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit10")]
        public Boolean InEvtInput10 { get; set; }

        // InEvtInput11
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit11")]
        public Boolean InEvtInput11 { get; set; }

        // InEvtInput12
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit12")]
        public Boolean InEvtInput12 { get; set; }

        // InEvtInput13
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit13")]
        public Boolean InEvtInput13 { get; set; }

        // InEvtInput14
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit14")]
        public Boolean InEvtInput14 { get; set; }

        // InEvtInput15
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit15")]
        public Boolean InEvtInput15 { get; set; }

        // InEvtInput16
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit16")]
        public Boolean InEvtInput16 { get; set; }

        // InEvtInput17
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit17")]
        public Boolean InEvtInput17 { get; set; }

        // InEvtInput18
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit18")]
        public Boolean InEvtInput18 { get; set; }

        // InEvtInput19
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit19")]
        public Boolean InEvtInput19 { get; set; }

        // InEvtInput20
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit20")]
        public Boolean InEvtInput20 { get; set; }

        // InEvtInput21
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit21")]
        public Boolean InEvtInput21 { get; set; }

        // InEvtInput22
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit22")]
        public Boolean InEvtInput22 { get; set; }

        // InEvtInput23
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit23")]
        public Boolean InEvtInput23 { get; set; }

        // InEvtInput24
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit24")]
        public Boolean InEvtInput24 { get; set; }

        // InEvtInput25
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit25")]
        public Boolean InEvtInput25 { get; set; }

        // InEvtInput26
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit26")]
        public Boolean InEvtInput26 { get; set; }

        // InEvtInput27
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit27")]
        public Boolean InEvtInput27 { get; set; }

        // InEvtInput28
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit28")]
        public Boolean InEvtInput28 { get; set; }

        // InEvtInput29
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit29")]
        public Boolean InEvtInput29 { get; set; }

        // InEvtInput30
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit30")]
        public Boolean InEvtInput30 { get; set; }

        // InEvtInput31
        [Exportable]
        [ParameterBind(1627394064L, "Value/Bit31")]
        public Boolean InEvtInput31 { get; set; }

        // InFltInput00
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit0")]
        public Boolean InFltInput00 { get; set; }

        // InFltInput01
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit1")]
        public Boolean InFltInput01 { get; set; }

        // InFltInput02
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit2")]
        public Boolean InFltInput02 { get; set; }

        // InFltInput03
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit3")]
        public Boolean InFltInput03 { get; set; }

        // InFltInput04
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit4")]
        public Boolean InFltInput04 { get; set; }

        // InFltInput05
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit5")]
        public Boolean InFltInput05 { get; set; }

        // InFltInput06
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit6")]
        public Boolean InFltInput06 { get; set; }

        // InFltInput07
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit7")]
        public Boolean InFltInput07 { get; set; }

        // InFltInput08
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit8")]
        public Boolean InFltInput08 { get; set; }

        // InFltInput09
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit9")]
        public Boolean InFltInput09 { get; set; }

        // InFltInput10
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit10")]
        public Boolean InFltInput10 { get; set; }

        // InFltInput11
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit11")]
        public Boolean InFltInput11 { get; set; }

        // InFltInput12
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit12")]
        public Boolean InFltInput12 { get; set; }

        // InFltInput13
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit13")]
        public Boolean InFltInput13 { get; set; }

        // InFltInput14
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit14")]
        public Boolean InFltInput14 { get; set; }

        // InFltInput15
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit15")]
        public Boolean InFltInput15 { get; set; }

        // InFltInput16
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit16")]
        public Boolean InFltInput16 { get; set; }

        // InFltInput17
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit17")]
        public Boolean InFltInput17 { get; set; }

        // InFltInput18
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit18")]
        public Boolean InFltInput18 { get; set; }

        // InFltInput19
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit19")]
        public Boolean InFltInput19 { get; set; }

        // InFltInput20
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit20")]
        public Boolean InFltInput20 { get; set; }

        // InFltInput21
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit21")]
        public Boolean InFltInput21 { get; set; }

        // InFltInput22
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit22")]
        public Boolean InFltInput22 { get; set; }

        // InFltInput23
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit23")]
        public Boolean InFltInput23 { get; set; }

        // InFltInput24
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit24")]
        public Boolean InFltInput24 { get; set; }

        // InFltInput25
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit25")]
        public Boolean InFltInput25 { get; set; }

        // InFltInput26
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit26")]
        public Boolean InFltInput26 { get; set; }

        // InFltInput27
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit27")]
        public Boolean InFltInput27 { get; set; }

        // InFltInput28
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit28")]
        public Boolean InFltInput28 { get; set; }

        // InFltInput29
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit29")]
        public Boolean InFltInput29 { get; set; }

        // InFltInput30
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit30")]
        public Boolean InFltInput30 { get; set; }

        // InFltInput31
        [Exportable]
        [ParameterBind(1627394065L, "Value/Bit31")]
        public Boolean InFltInput31 { get; set; }

        // InFltTimeConstValue
        [Exportable]
        [ParameterBind(1627394066L, "Value")]
        public Int32 InFltTimeConstValue { get; set; }
    }
}
