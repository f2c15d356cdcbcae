using System;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Mappings;
using Hadron.Bindings.Verifiers;
using ImportExport.Attributes;
using CodeBase.Grid;

namespace Hadron.Bindings
{
    /// <summary>
    /// Class that represent the binding of the iec61850server mapping. Contains
    /// the mapping variables to translate IEC61850 values in ElreVia values, and back.
    /// </summary>
    [DeviceBind("160E 0001", "")]
    [ConnectorBind("Pelrito.ETH")]
    [DeviceExportable("Iec61850ServerMapping")]
    [ParametersListHeader(HeaderParameterId)]
    public class Iec61850ServerMappingBinding : IDeviceBinding, IDeviceIndexed, IPropertyReload
    {
        #region Constants
        /// <summary>
        /// The ID of the Header parameter in the device description file XML.
        /// Defined in IecServerES.
        /// Used in Iec61850ServerMappingBinding.
        /// </summary>
        public const long HeaderParameterId = 10000;

        /// <summary>
        /// The ID of the first subelement in the device description XML.
        /// Defined in IecServerES.
        /// Used in Iec61850ServerMappingBinding.
        /// </summary>
        public const long FirstParameterId = HeaderParameterId + 2;

        /// <summary>
        /// The name of the subelement Iec61850_Variable in the device description XML.
        /// Defined in IecServerES.
        /// Used in Iec61850ServerMappingBinding.
        /// </summary>
        public const string IecVariableNameSubelement = "IecVariableName";

        /// <summary>
        /// The offset ID of the IecVariableName in the device description XML.
        /// Defined in IecServerES.
        /// Used in Iec61850ServerMappingBinding.
        /// </summary>
        public const short IecVariableNameOffSet = 0;

        /// <summary>
        /// The name of the subelement OriginVariableName in the device description XML.
        /// Defined in IecServerES.
        /// Used in Iec61850ServerMappingBinding.
        /// </summary>
        public const string OriginVariableNameSubelement = "OriginVariableName";

        /// <summary>
        /// The offset ID of the OriginVariableName in the device description XML.
        /// Defined in IecServerES.
        /// Used in Iec61850ServerMappingBinding.
        /// </summary>
        public const short OriginVariableNameOffSet = 1;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Iec61850ServerMappingBinding"/> class.
        /// </summary>
        public Iec61850ServerMappingBinding()
        {
            // Both mapping variables are built here with the same flags, so the string properties
            // and SetDeviceBinding can use them with no null check.
            this.Iec61850MappingVariable =
                new MappingVariable(false, false, false, false, false, false, true, false);
            this.OriginMappingVariable =
                new MappingVariable(false, false, false, false, false, false, true, false);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the MetaObject with the attached the mapping.
        /// </summary>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// Gets or sets the index of each mapping binding to follow the the correct sequence.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the value of the Iec61850MappigVariable.
        /// </summary>
        [PropertyDescription(ParameterSubElementName = IecVariableNameSubelement)]
        [PositionId(FirstParameterId, IecVariableNameOffSet)]
        [CodeBase.Mappings.Verifiers.MappingVariableNameVerifier("Iec61850MappingVariable")]
        [Iec61850MappingNotArrayVerifier]
        [Iec61850MappingCompatibleTypeVerifierAttribute(IecVariableNameOffSet)]
        [VisibleInGrid]
        [Exportable]
        public string Iec61850Variable
        {
            get
            {
                return this.Iec61850MappingVariable.VariableName;
            }
            set
            {
                this.Iec61850MappingVariable.VariableName = value;
            }
        }

        /// <summary>
        ///  Gets or sets the private MappingVariable for the use of the user variable.
        /// </summary>
        [ParameterBind(IecVariableNameSubelement)]
        [MappingVariableAccessProvider]
        public MappingVariable Iec61850MappingVariable { get; private set; }

        /// <summary>
        /// Gets or sets the value of the OriginVariable.
        /// </summary>
        [PropertyDescription(ParameterSubElementName = OriginVariableNameSubelement)]
        [PositionId(FirstParameterId, OriginVariableNameOffSet)]
        [CodeBase.Mappings.Verifiers.MappingVariableNameVerifier("OriginMappingVariable")]
        [Iec61850MappingNotArrayVerifier]
        [Iec61850MappingCompatibleTypeVerifierAttribute(OriginVariableNameOffSet)]
        [VisibleInGrid]
        [Exportable]
        public string OriginVariable
        {
            get
            {
                return this.OriginMappingVariable.VariableName;
            }
            set
            {
                this.OriginMappingVariable.VariableName = value;
            }
        }

        /// <summary>
        /// Gets or sets the private MappingVariable for the use of the user variable.
        /// </summary>
        [ParameterBind(OriginVariableNameSubelement)]
        [MappingVariableAccessProvider]
        public MappingVariable OriginMappingVariable { get; private set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Bind the device with the given metaObject.
        /// </summary>
        /// <param name="metaObject">The meta object that will be binded with the device.</param>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            // The binding and both of its mapping variables share one meta object. If a third
            // mapping variable is added, it must also be given the meta object here.
            this.MetaObject = metaObject;
            this.Iec61850MappingVariable.SetMetaObject(metaObject);
            this.OriginMappingVariable.SetMetaObject(metaObject);
        }
        #endregion

        #region IPropertyReload Members

        /// <inheritdoc />
        public void SuspendReload()
        {
            // Reload is suspended on both variables together, so a batch of changes to either name
            // does not start a reload halfway through.
            this.Iec61850MappingVariable.SuspendPropertyReload();
            this.OriginMappingVariable.SuspendPropertyReload();
        }

        /// <inheritdoc />
        public void ResumeReload()
        {
            // Every call to SuspendReload must be matched by this call, or both variables keep
            // their reloads held back.
            this.Iec61850MappingVariable.ResumePropertyReload();
            this.OriginMappingVariable.ResumePropertyReload();
        }

        #endregion
    }
}
