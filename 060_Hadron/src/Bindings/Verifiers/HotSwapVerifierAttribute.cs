using System;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.Enuns;
using Evsatro.Devices.Configurations.Helpers;

namespace Hadron.Bindings.Verifiers
{
    /// <summary>
    /// Class that verifies if there are redundant masters and the CPU is redundant master too. Then
    /// the Hot Swap in GERAL needs to be enabled.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class HotSwapVerifierAttribute : Attribute, IDeviceVerifier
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
        /// Verify if the given device is valid concerning the redundancy property.
        /// </summary>
        /// <param name="deviceBinding">The device binding that will be verified.</param>
        /// <returns>True if the device is valid, false otherwise.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // This is a direct cast, so a binding of another type fails when HotSwap is read.
            CpuBinding binding = deviceBinding as CpuBinding;

            int projectHandle = deviceBinding.MetaObject.ProjectHandle;

            // A HotSwap value of 0 is rejected only when the project has redundant masters. Any
            // nonzero value passes.
            if (binding.HotSwap == 0 && RedundancyHelper.GetRedundancyInfo(projectHandle) == RedundancyInfoEnum.HasRedundantMasters)
            {
                FullMessage = Strings.HotSwapVerifier_Message;
                ShortMessage = Strings.HotSwapVerifier_Message;
                Severity = Severity.Error;
                IsDeniedSave = false;
                return false;
            }

            return true;
        }
    }
}
