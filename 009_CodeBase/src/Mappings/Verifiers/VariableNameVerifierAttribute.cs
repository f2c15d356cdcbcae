namespace CodeBase.Mappings.Verifiers
{
    using System;
    using System.Reflection;
    using CodeBase.DeviceBinding;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Defines a variable name verifier attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VariableNameVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// Names a field, not a property, of the binding; it is looked up by reflection at
        /// verification time, so a wrong name only fails when the verifier runs, with
        /// IncorrectFieldNameException.
        /// </summary>
        public VariableNameVerifierAttribute(string associatedMappingVariable, bool acceptEmptyValue = false)
        {
            AssociatedMappingVariable = associatedMappingVariable;
            AcceptEmptyValue = acceptEmptyValue;
        }

        public bool AcceptEmptyValue { get; private set; }

        public string AssociatedMappingVariable { get; private set; }

        /// <summary>
        /// Gets the full message.
        /// </summary>
        /// <value>
        /// The full string describing message returned by verifier.
        /// </value>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the short message.
        /// </summary>
        /// <value>
        /// The string describing short message returned by verifier.
        /// </value>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets the severity of the errors.
        /// </summary>
        /// <value>
        /// The severity.
        /// </value>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the project saving is denied when this failed.
        /// </summary>
        /// <value>
        /// Boolean indicating whether the project are denied to save.
        /// </value>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Runs verifier.  
        /// </summary>
        /// <param name="deviceBinding">Binding interface on which to run the verifier.</param>
        /// <returns>
        /// True, if the message is valid.
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            MappingVariable associatedMappingVariable = GetFieldInfo(deviceBinding.GetType(), AssociatedMappingVariable).GetValue(deviceBinding) as MappingVariable;

            // Assigns the name to itself so that the setter runs again, which can refresh
            // ErrorText against the current project before it is read below.
            associatedMappingVariable.VariableName = associatedMappingVariable.VariableName;

            string message = null;

            // An empty name is reported only when AcceptEmptyValue is false; with it true, an
            // empty name still fails if ErrorText is set.
            if (!AcceptEmptyValue && string.IsNullOrEmpty(associatedMappingVariable.VariableName))
            {
                message = Strings.VariableNameVerifier_VariableNameShouldBeInformed;
            }

            // ErrorText is checked last, so it replaces the empty-name message when both apply.
            if (!string.IsNullOrEmpty(associatedMappingVariable.ErrorText))
            {
                message = associatedMappingVariable.ErrorText;
            }

            // The message properties are set only on failure; after a passing run they keep
            // whatever the last failing run left.
            if (!string.IsNullOrEmpty(message))
            {
                FullMessage = message;
                ShortMessage = message;
                Severity = Severity.Error;
                // Mapping errors are reported with Error severity but never block saving the
                // project.
                IsDeniedSave = false;
        
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the field informed, including inherited fields.
        /// </summary>                                                                                  
        /// <param name="type">Type to get field info.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns>FieldInfo object.</returns>
        private static FieldInfo GetFieldInfo(Type type, string fieldName)
        {
            // Static fields are searched as well, in which case GetValue ignores the binding
            // instance.
            FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

            if (fieldInfo != null)
            {
                return fieldInfo;
            }

            // Private fields declared on a base class are not returned by GetField on a derived
            // type, so each base type is searched in turn.
            if (type.BaseType != null)
            {
                return GetFieldInfo(type.BaseType, fieldName);
            }

            // Reached only after System.Object has been searched without a match.
            throw new IncorrectFieldNameException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "The field {0} not exists in the binding.", fieldName));
        }
    }
}
