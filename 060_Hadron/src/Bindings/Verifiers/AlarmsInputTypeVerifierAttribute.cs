using System;
using System.Linq;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Messages;

namespace Hadron.Bindings.Verifiers
{
    /// <summary>
    /// This class verifies if the input variable of the alarms has a valid numeric data type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AlarmsInputTypeVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// Only numeric and word types are listed. BOOL, SINT and USINT are not in the list.
        /// </summary>
        private readonly string[] dataType = new[]
        {
            "INT",
            "DINT",
            "LINT",
            "UINT",
            "UDINT",
            "ULINT",
            "WORD",
            "DWORD",
            "LWORD",
            "REAL",
            "LREAL"
        };

        /// <summary>
        /// Gets a the full message of the given verification case.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets a the short message of the given verification case.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets a the severity of the given verification case.
        /// </summary>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the verification is case deny.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// This method is responsible for the device verification.
        /// </summary>
        /// <param name="deviceBinding">The device binding that will be verified.</param>
        /// <returns>True if everything is ok or false caso exist some inconsistency.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            CpuAlarmsBinding alarmBinding = deviceBinding as CpuAlarmsBinding;
            // Contains is case-sensitive here, so a type name in lower case is rejected.
            if (alarmBinding.IsInputValid && !this.dataType.Contains(alarmBinding.InputDataType))
            {
                FullMessage = Strings.AlarmsInputVerifier_TypeMessage;
                ShortMessage = Strings.AlarmsInputVerifier_TypeMessage;
                Severity = Severity.Error;
                IsDeniedSave = false;
                return false;
            }

            return true;
        }
    }
}
