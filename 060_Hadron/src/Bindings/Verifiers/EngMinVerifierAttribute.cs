using System;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Messages;

namespace Hadron.Bindings.Verifiers
{
    /// <summary>
    /// This class verifies if the EngMin is smaller than EngMax.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class EngMinVerifierAttribute : Attribute, IDeviceVerifier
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
            // Equal values pass because only a strictly greater minimum is reported. For example,
            // EngMin 10 and EngMax 10 is accepted.
            if (engBinding.EngMin > engBinding.EngMax)
            {
                FullMessage = Strings.EngMinVerifierAttribute_Message;
                ShortMessage = Strings.EngMinVerifierAttribute_Message;
                Severity = Severity.Error;
                IsDeniedSave = false;
                return false;
            }

            return true;
        }
    }
}
