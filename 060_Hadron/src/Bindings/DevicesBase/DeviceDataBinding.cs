/*
 * Base binding that owns one diagnostic mapping variable, exposes its variable name as an editable
 * string, and ties both itself and that variable to a device metaobject.
 */
using CodeBase.DeviceBinding;
using CodeBase.Mappings;
using CodeBase.Mappings.Verifiers;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron.Bindings.DevicesBase
{
    public class DeviceDataBinding : IDeviceBinding
    {
        #region Constructor

        public DeviceDataBinding()
        {
            // Created here so DiagnosticVariableName can be read and set before SetDeviceBinding
            // runs; the property setter is private, so this instance is never replaced.
            DiagnosticMappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
        }

        #endregion

        #region Properties

        [MappingVariableNameVerifier("DiagnosticMappingVariable")]
        public string DiagnosticVariableName
        {
            get { return DiagnosticMappingVariable.VariableName; }
            set { DiagnosticMappingVariable.VariableName = value; }
        }

        [ParameterBind(2147483670L)]
        [MappingVariableAccessProvider]
        public MappingVariable DiagnosticMappingVariable { get; private set; }

        #endregion

        #region Methods

        public virtual void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
            // An override of this virtual method that skips the base call leaves the diagnostic
            // variable without the metaobject.
            DiagnosticMappingVariable.SetMetaObject(metaObject);
        }

        #endregion

        /// <summary>
        /// Getter property to the device metaobject.
        /// </summary>
        public IMetaObject MetaObject { get; private set; }
    }
}
