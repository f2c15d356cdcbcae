namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using CodeBase.DeviceBinding;
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Defines a set of properties and methods that are required by a class which to mark a <see cref="AlarmsSetpointVerifierAttribute"/>.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class AlarmsSetpointVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// The data type.
        /// </summary>
        private readonly string[] dataType = new string[] { "INT", "DINT", "LINT", "UINT", "UDINT", "ULINT", "WORD", "DWORD", "LWORD", "REAL", "LREAL" };

        /// <summary>
        /// The valid number.
        /// </summary>
        private readonly Regex _validNumber = new Regex(@"^[-+]?[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?$", RegexOptions.None);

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
        /// Performs validation for a class which to mark a <see cref="AlarmsSetpointVerifierAttribute"/>.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>
        /// True if the validation is successful otherwise false.
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var cpuAlarmsBinding = deviceBinding as CpuAlarmsBinding;
            var resultValue = 0.0;

            // The pattern accepts plain decimals with an optional sign and exponent, for example
            // "-1.5e3" or ".5", but not "1." or thousands separators; anything that does not match
            // is treated as a variable reference.
            if (this._validNumber.IsMatch(cpuAlarmsBinding.Setpoint))
            {
                // A literal can match the pattern yet still fail to parse, for example when it is
                // out of double range.
                if (!double.TryParse(cpuAlarmsBinding.Setpoint, NumberStyles.Float, CultureInfo.InvariantCulture, out resultValue))
                {
                    this.FullMessage = Strings.AlarmsSetpointVerifier_NumericLimitsMessage;
                    this.ShortMessage = Strings.AlarmsSetpointVerifier_NumericLimitsMessage;
                    this.Severity = Severity.Error;
                    this.IsDeniedSave = false;

                    return false;
                }

                // The setpoint is written back in invariant form, so "+1.50" becomes "1.5"; this
                // verifier changes the binding as well as checking it.
                cpuAlarmsBinding.Setpoint = resultValue.ToString(CultureInfo.InvariantCulture);

                return true;
            }
            else if (!Enumerable.Contains(this.dataType, cpuAlarmsBinding.SetpointDataType))
            {
                this.FullMessage = Strings.AlarmsSetpointVerifier_TypesMessage;
                this.ShortMessage = Strings.AlarmsSetpointVerifier_TypesMessage;
                this.Severity = Severity.Error;
                this.IsDeniedSave = false;

                return false;
            }
            else if (!cpuAlarmsBinding.SetpointSize.Equals(cpuAlarmsBinding.InputSize) && (cpuAlarmsBinding.SetpointSize != 1))
            {
                this.FullMessage = Strings.AlarmsSetpointVerifier_SizeMessage;
                this.ShortMessage = Strings.AlarmsSetpointVerifier_SizeMessage;
                this.Severity = Severity.Error;
                this.IsDeniedSave = false;

                return false;
            }

            return true;
        }
    }
}
