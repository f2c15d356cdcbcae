using System.Diagnostics.CodeAnalysis;
using CodeBase.DeviceBinding;
using CodeBase.Mappings;
using PELTELOR.ElreVia.Core.Objects;

namespace Iec104.Client.Bindings
{
    /// <summary>   Device bindings for Controlled Station device. </summary>
    [DeviceBind("160E 1042","0")]
    [ConnectorBind("Pelrito.IEC104_CLIENT")]
	public class ControlledStationBinding : IDeviceBinding, IDeviceDiagnostic
	{
        /// <summary>   Initializes a new instance of the <see cref="ControlledStationBinding"/> class. </summary>
		public ControlledStationBinding()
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
			this.MetaObject = metaObject;

            // The mapping variable needs the meta object before it can resolve its variable; call
            // this before reading DiagnosticVariable.
            this.DiagnosticMappingVariable.SetMetaObject(metaObject);
		}
		#endregion

        /// <summary>   Gets or sets the name of the diagnostic variable associated with the device </summary>
        public string DiagnosticVariable
        {
            get { return this.DiagnosticMappingVariable.VariableName; }
            set { this.DiagnosticMappingVariable.VariableName = value; }
        }
        
        /// <summary>
        /// Same parameter id as the diagnostic binding of the client device, so both devices expose
        /// their diagnostic variable the same way.
        /// </summary>
        [ParameterBind(2147483670)]
        [MappingVariableAccessProvider]
        public MappingVariable DiagnosticMappingVariable { get; private set; }
    }    
}
