using CodeBase.DeviceBinding;
using CodeBase.Mappings;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron.Bindings
{
    /// <summary>
    /// Class that represent the binding of the iec61850server. Contains
    /// the config of the server.
    /// </summary>
    [DeviceBind("160E 0001", "")]
    [ConnectorBind("Pelrito.LogicalDevice")]
    public class Iec61850ServerBinding : IDeviceBinding, IDeviceDiagnostic
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Iec61850ServerBinding"/> class.
        /// </summary>
        public Iec61850ServerBinding()
        {
            // The diagnostic mapping variable exists from construction, so the DiagnosticVariable
            // accessors work before SetDeviceBinding runs. Only the seventh constructor flag is
            // set.
            this.DiagnosticMappingVariable =
                new MappingVariable(false, false, false, false, false, false, true, false);
        }
        #endregion

        #region Properties
        /// <summary>
        /// MetaObject with the attached the mapping.
        /// </summary>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// Gets or sets the value of Diagnostic.
        /// </summary>
        public string DiagnosticVariable
        {
            get
            {
                // The name lives only in the mapping variable, so this property and
                // DiagnosticMappingVariable always agree.
                return this.DiagnosticMappingVariable.VariableName;
            }
            set
            {
                this.DiagnosticMappingVariable.VariableName = value;
            }
        }

        /// <summary>
        ///  Gets or sets the private MappingVariable for the Diagnostic Variable.
        /// </summary>
        [ParameterBind(2147483670L)]
        [MappingVariableAccessProvider]
        public MappingVariable DiagnosticMappingVariable { get; private set; }
        #endregion

        #region Public methods

        /// <summary>
        /// Bind the device with the given metaObject.
        /// </summary>
        /// <param name="metaObject">The meta object that will be binded with the device.</param>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;
            // The mapping variable gets the same meta object as the binding, so it resolves its
            // name against the device that owns this binding.
            this.DiagnosticMappingVariable.SetMetaObject(metaObject);
        }
        #endregion
    }
}
