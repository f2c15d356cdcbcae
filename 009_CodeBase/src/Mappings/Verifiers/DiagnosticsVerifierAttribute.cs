namespace CodeBase.Mappings.Verifiers
{
    using System;
    using System.Globalization;
    using System.Reflection;

    using PELTELOR.ElreVia.Core.Messages;

    using CodeBase.DeviceBinding;

    /// <summary>
    /// Provides a class that allows to verify if the variable mapping type is valid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DiagnosticsVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticsVerifierAttribute"/> class.
        /// </summary>
        /// <param name="positionId">Position id.</param>
        /// <param name="offset">Offset position.</param>
        public DiagnosticsVerifierAttribute(long positionId, short offset)
        {
            this.PositionId = positionId;
            this.Offset = offset;
        }

        /// <summary>
        /// Gets the position id.
        /// </summary>
        public long PositionId { get; private set; }

        /// <summary>
        /// Gets the offset position.
        /// </summary>
        public short Offset { get; private set; }

        /// <summary>
        /// Gets the full message.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the short message.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets the severity.
        /// </summary>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is denied save.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Process the verification.
        /// </summary>
        /// <param name="deviceBinding">Device binding intance.</param>
        /// <returns>Returns true when there is no error.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            Type bindingType = deviceBinding.GetType();
            DeviceAdapter deviceAdapter = new DeviceAdapter();
            deviceAdapter.AddDeviceBindType(bindingType);

            PropertyInfo propInfo = DeviceAdapter.GetPropertyInfo(bindingType, this.PositionId, this.Offset);
            if (propInfo != null)
            {
                // Throws when the property value is null.
                string variableName = propInfo.GetValue(deviceBinding, null).ToString();
                string varType = deviceAdapter.GetCustomTag(deviceBinding, "ReqDiagnosticVarType");

                // Setting the name on this temporary variable is what fills its type, which is
                // then compared with the required type tag.
                MappingVariable mapVar = new MappingVariable(false, false, false, false, false, false, true, false);
                mapVar.SetMetaObject(deviceBinding.MetaObject);
                mapVar.VariableName = variableName;

                // An unresolved type is not reported, and the type names are compared without
                // regard to case.
                if (!string.IsNullOrEmpty(mapVar.VariableType) &&
                          !mapVar.VariableType.Equals(varType, StringComparison.OrdinalIgnoreCase))
                {
                    this.FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.DiagnosticsVerifierAttribute_VariableType, varType);
                    this.ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.DiagnosticsVerifierAttribute_VariableType, varType);
                    this.Severity = Severity.Warning;
                    this.IsDeniedSave = false;
                    return false;
                }
            }
            else
            {
                // A binding type that does not define the configured position and offset is a
                // setup error, so it throws instead of reporting a warning.
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "This binding does not contains a property with position and offset equals to {0} and {1}.", this.PositionId, this.Offset));
            }

            return true;
        }
    }
}
