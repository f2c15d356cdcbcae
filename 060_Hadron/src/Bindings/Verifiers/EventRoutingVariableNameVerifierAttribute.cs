namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Globalization;
    using CodeBase.DeviceBinding;
    using CodeBase.Mappings;
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Defines a set of properties and methods that are required by a class which to mark a <see cref="EventRoutingVariableNameVerifierAttribute"/>.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class EventRoutingVariableNameVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EventRoutingVariableNameVerifierAttribute" /> class.
        /// </summary>
        /// <param name="isInputVariable">if set to <c>true</c> the variable will be input variable.</param>
        public EventRoutingVariableNameVerifierAttribute(bool isInputVariable)
        {
            this.IsInputVariable = isInputVariable;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is input variable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is input variable; otherwise, <c>false</c>.
        /// </value>
        public bool IsInputVariable { get; }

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
        ///   <c>true</c> if this instance is denied save; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Performs validation for a class which to mark a <see cref="EventRoutingVariableNameVerifierAttribute"/>.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>True if the validation is successful otherwise false.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var eventRoutingBind = deviceBinding as CpuEventsRoutingBinding;
            // Bindings of any other type pass without a check.
            if (eventRoutingBind == null)
            {
                return true;
            }

            // The constructor argument chooses whether the input or the output variable is
            // checked.
            var mappingVariable = this.GetMappingVariable(eventRoutingBind);
            // Only the size is checked here; the data type is not.
            if (mappingVariable.Size > 1)
            {
                var errorMessage = string.Format(CultureInfo.InvariantCulture, Strings.EventRoutingVariableNameVerifierAttribute_Message, mappingVariable.VariableName);
                this.FullMessage = errorMessage;
                this.ShortMessage = errorMessage;
                this.Severity = Severity.Error;
                this.IsDeniedSave = false;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the mapping variable.
        /// </summary>
        /// <param name="eventRoutingBind">The event routing bind.</param>
        /// <returns>
        /// Returns a new mapping variable.
        /// </returns>
        private MappingVariable GetMappingVariable(CpuEventsRoutingBinding eventRoutingBind)
        {
            return this.IsInputVariable ? eventRoutingBind.InputMappingVariable : eventRoutingBind.OutputMappingVariable;
        }
    }
}
