using System;
using System.Linq;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Messages;

namespace Hadron.Bindings.Verifiers
{
    /// <summary>
    /// This class verifies if the "Engineering" variable has the same dimensions as the Input
    /// variable and the number of dimensions is the same. For example: if the Input is a single
    /// dimension variable with REAL as data type, then the engineering also needs to be a single
    /// dimensional variable with real as data type. To be consistent, if both are arrays, the
    /// input and the engineering, they need to have the same dimensions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class EngineeringVerifierAttribute : Attribute, IDeviceVerifier
    {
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
            // The engineering variable is checked only when it is valid. An empty or invalid one
            // passes with no type check.
            if (engBinding.IsEngValid)
            {
                // REAL is the only accepted type, and the match is case-sensitive.
                if (engBinding.EngDataType != "REAL")
                {
                    FullMessage = Strings.EngineeringDataTypeVerifier_Message;
                    ShortMessage = Strings.EngineeringDataTypeVerifier_Message;
                    Severity = Severity.Error;
                    IsDeniedSave = false;
                    return false;
                }
                else if (engBinding.InputArrayDimensions.Count != engBinding.EngArrayDimensions.Count)
                {
                    if (engBinding.InputArrayDimensions.Count == 0)
                    {
                        FullMessage = Strings.EngeneeringVerifier_ShouldBeSingleVar;
                    }
                    else
                    {
                        FullMessage = Strings.EngeneeringVerifier_ShouldBeArray;
                    }

                    ShortMessage = FullMessage;
                    Severity = Severity.Error;
                    IsDeniedSave = false;
                    return false;
                }
                else if (!engBinding.InputSize.Equals(engBinding.EngSize))
                {
                    FullMessage = Strings.EngineeringDataSizeVerifier_Message;
                    ShortMessage = Strings.EngineeringDataSizeVerifier_Message;
                    Severity = Severity.Error;
                    IsDeniedSave = false;
                    return false;
                }
            }

            return true;
        }
    }
}
