namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Linq;
    using CodeBase;
    using CodeBase.DeviceBinding;
    using CodeBase.Mappings;
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Defines a set of properties and methods that are required by a class which to mark a <see cref="InputVariableVerifierAttribute"/>.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class InputVariableVerifierAttribute : Attribute, IDeviceVerifier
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
        /// Performs validation for a class which to mark a <see cref="InputVariableVerifierAttribute"/>.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>
        /// True if the validation is successful otherwise false.
        /// </returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // The direct cast throws a NullReferenceException when the binding is not a
            // CpuEventsGroupingBinding or its list is null.
            var variables = (deviceBinding as CpuEventsGroupingBinding).InputsMappingVariables.ToList();
            var result = true;

            // An empty input list counts as an error of its own, with a separate message.
            if (variables.Count > 0)
            {
                foreach (var variable in variables)
                {
                    // The first bad variable stops the loop, so one general message covers the
                    // whole list and does not name the variable.
                    if (!string.IsNullOrEmpty(variable.ErrorText) || (variable.Size > 1))
                    {
                        result = false;
                        break;
                    }

                    // The names isBool and isBit are swapped against the strings they test; only
                    // their combination matters here.
                    bool isBool = variable.VariableType.Equals("BIT", StringComparison.OrdinalIgnoreCase);
                    bool isBit = variable.VariableType.Equals("BOOL", StringComparison.OrdinalIgnoreCase);
                    bool isDbpVariable = CommonCode.IsLibDataTypeDbpVariable(variable.AccessName);

                    if (!isBool && !isBit && !isDbpVariable)
                    {
                        result = false;
                        break;
                    }
                }

                if (!result)
                {
                    this.FullMessage = Hadron.Strings.InputVerifier_InvalidVariable_FullMessage;
                    this.ShortMessage = Hadron.Strings.InputVerifier_InvalidVariable_ShortMessage;
                    this.Severity = Severity.Error;
                    this.IsDeniedSave = false;

                    return false;
                }
            }
            else
            {
                this.FullMessage = Hadron.Strings.InputVerifier_Empty;
                this.ShortMessage = Hadron.Strings.InputVerifier_Empty;
                this.Severity = Severity.Error;
                this.IsDeniedSave = false;

                return false;
            }

            return true;
        }
    }
}
