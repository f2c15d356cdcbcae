namespace CodeBase.Mappings.Verifiers
{
    using System;
    using System.Linq;
    using System.Reflection;

    using PELTELOR.ElreVia.Core.Messages;

    using CodeBase.DeviceBinding;

    /// <summary>
    /// Provides a class to allow verification on variable name and a given mapping variable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class MappingVariableNameVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MappingVariableNameVerifierAttribute"/> class.
        /// </summary>
        /// <param name="mappingVariablePropertyName">Mapping variable property name.</param>
        public MappingVariableNameVerifierAttribute(string mappingVariablePropertyName)
        {
            this.MappingVariablePropertyName = mappingVariablePropertyName;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance accepts empty variable name.
        /// </summary>
        public bool AcceptEmptyValue { get; set; }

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
        /// Gets the name of the mapping variable property.
        /// </summary>
        /// <value>The name of the mapping variable property.</value>
        public string MappingVariablePropertyName { get; private set; }

        /// <summary>
        /// Gets a mapping variable located in a member info.
        /// </summary>
        /// <param name="deviceBinding">Device binding instance.</param>
        /// <param name="memberInfo">Member info that contains the attribute with result information.</param>
        /// <returns>Return a result variable attached to the specified member.</returns>
        public static MappingVariable GetMappingVariable(IDeviceBinding deviceBinding, MemberInfo memberInfo)
        {
            // Throws when the member has no such attribute, because FirstOrDefault returns null.
            var attr = memberInfo.GetCustomAttributes(typeof(MappingVariableNameVerifierAttribute), true).Cast<MappingVariableNameVerifierAttribute>().FirstOrDefault();
            return attr.GetMappingVariable(deviceBinding);
        }

        /// <summary>
        /// Gets the mapping variable;
        /// </summary>
        /// <param name="deviceBinding">Device binding instance.</param>
        /// <returns>Return the result variable.</returns>
        public MappingVariable GetMappingVariable(IDeviceBinding deviceBinding)
        {
            // Only public instance properties are searched; the value is null when the property
            // holds something other than a MappingVariable.
            var propertyInfo = deviceBinding.GetType().GetProperty(this.MappingVariablePropertyName, BindingFlags.Instance | BindingFlags.Public);
            var mappingVariable = propertyInfo.GetValue(deviceBinding, null) as MappingVariable;
            return mappingVariable;
        }

        /// <summary>
        /// Process the verification.
        /// </summary>
        /// <param name="deviceBinding">Device binding instance.</param>
        /// <returns>
        /// Return true when there is no error.
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var mappingVariable = this.GetMappingVariable(deviceBinding);
            // The name is assigned to itself to run the setter again, so the error text checked
            // below matches the current name.
            mappingVariable.VariableName = mappingVariable.VariableName;

            string errorMessage = null;
            if (!this.AcceptEmptyValue && string.IsNullOrEmpty(mappingVariable.VariableName))
            {
                errorMessage = Strings.VariableNameVerifier_VariableNameShouldBeInformed;
            }

            // An error text from the mapping variable overrides the empty-name message, so only
            // one message is reported.
            if (!string.IsNullOrEmpty(mappingVariable.ErrorText))
            {
                errorMessage = mappingVariable.ErrorText;
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                this.FullMessage = errorMessage;
                this.ShortMessage = errorMessage;
                // Problems are warnings only and never block saving.
                this.Severity = Severity.Warning;
                this.IsDeniedSave = false;
                return false;
            }

            return true;
        }
    }
}
