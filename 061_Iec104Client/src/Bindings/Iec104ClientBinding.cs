using System.Diagnostics.CodeAnalysis;
using CodeBase.DeviceBinding;
using CodeBase.Mappings;
using PELTELOR.ElreVia.Core.Objects;

namespace Iec104.Client.Bindings
{
    /// <summary>   Device bindings for IEC 104 Client. </summary>
    [DeviceBind("160E 1042", "")]
    [ConnectorBind("Pelrito.IEC104_CLIENT")]
    public class Iec104ClientBinding : IDeviceBinding, IDeviceDiagnostic
    {
        /// <summary>   Initializes a new instance of the <see cref="Iec104ClientBinding"/> class. </summary>
        public Iec104ClientBinding()
        {
            // Diagnostics may only map to an existing PLC variable: no constants, no creation, no
            // localization, no individual or array access.
            DiagnosticMappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
        }

        #region IDeviceBinding implementation
        /// <summary>   Thes the meta object of the device. </summary>
        /// <remarks>   Initialized in method SetDeviceBinding. </remarks>
        public IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;

            // The mapping variable needs the meta object before it can resolve its variable; call
            // this before reading DiagnosticVariable.
            DiagnosticMappingVariable.SetMetaObject(metaObject);
        }
        #endregion

        /// <summary>   Gets or sets the name of the diagnostic variable associated with the device </summary>
        public string DiagnosticVariable
        {
            get { return DiagnosticMappingVariable.VariableName; }
            set { DiagnosticMappingVariable.VariableName = value; }
        }

        /// <summary>
        /// Same parameter id as ControlledStationBinding uses for its diagnostic variable.
        /// </summary>
        [ParameterBind(2147483670)]
        [MappingVariableAccessProvider]
        public MappingVariable DiagnosticMappingVariable { get; private set; }
    }
}
