using System;
using System.Linq;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Messages;

namespace Hadron.Bindings.Verifiers
{
    /// <summary>
    /// This class verifies if the input variable of the engineering has one of the accepted integer data types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class InputDataTypeVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// Only 16-bit and 32-bit integer and word types are accepted. 64-bit types, REAL and LREAL
        /// are rejected.
        /// </summary>
        private readonly string[] dataType = new[]
        {
            "INT",
            "DINT",
            "UINT",
            "UDINT",
            "WORD",
            "DWORD"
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
            CpuEngineeringBinding engBinding = deviceBinding as CpuEngineeringBinding;
            if (engBinding.IsInputValid)
            {
                // The match is case-sensitive. Only valid inputs reach it, so an unset input
                // passes.
                if (!this.dataType.Contains(engBinding.InputDataType))
                {
                    FullMessage = Strings.InputDataTypeVerifierAttribute_Message;
                    ShortMessage = Strings.InputDataTypeVerifierAttribute_Message;
                    Severity = Severity.Error;
                    IsDeniedSave = false;
                    return false;
                }
            }

            return true;
        }
    }
}
