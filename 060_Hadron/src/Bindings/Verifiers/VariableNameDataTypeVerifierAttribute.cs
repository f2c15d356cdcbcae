namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Globalization;
    using CodeBase.DeviceBinding;
    using CodeBase.Mappings;
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Defines a set of properties and methods that are required by a class which to mark a <see cref="VariableNameDataTypeVerifierAttribute"/>.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class VariableNameDataTypeVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// Gets the full message.
        /// </summary>
        /// <value>
        /// The full message.
        /// </value>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the short message.
        /// </summary>
        /// <value>
        /// The short message.
        /// </value>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets the severity.
        /// </summary>
        /// <value>
        /// The severity.
        /// </value>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is denied save.
        /// </summary>
        /// <value>
        /// True if this instance is denied save otherwise false.
        /// </value>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Performs validation for a class which to mark a <see cref="VariableNameDataTypeVerifierAttribute"/>.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>
        /// True if the validation is successful otherwise false.
        /// </returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var mappingVariableBinding = deviceBinding as IMappingVariable;

            // A temporary MappingVariable is built and resolved against the project, so the
            // binding's own variable is never changed.
            var mappingVariablePlc = new MappingVariable(false, false, false, false, false, false, true, false);
            mappingVariablePlc.SetMetaObject(deviceBinding.MetaObject);
            mappingVariablePlc.VariableName = mappingVariableBinding.MappingVariable.VariableName;

            // Names that cannot be resolved, and so carry an ErrorText, pass this check without an
            // error from here.
            if (string.IsNullOrEmpty(mappingVariablePlc.ErrorText))
            {
                bool isSizeOne = mappingVariablePlc.Size == 1;
                string mapVarType = mappingVariablePlc.VariableType;
                // Only BIT or BOOL of size 1 is allowed here, with no DBP exception as in the
                // input verifiers.
                bool isCompliantDataType = mapVarType.Equals("BIT", StringComparison.OrdinalIgnoreCase) || mapVarType.Equals("BOOL", StringComparison.OrdinalIgnoreCase);

                if (!isSizeOne || !isCompliantDataType)
                {
                    var msg = string.Format(CultureInfo.InvariantCulture, Strings.InputVerifier_DataType, mappingVariableBinding.MappingVariable.VariableName, "BIT", "BOOL");
                    this.FullMessage = msg;
                    this.ShortMessage = msg;
                    this.Severity = Severity.Error;
                    this.IsDeniedSave = false;

                    return false;
                }
            }

            return true;
        }
    }
}
