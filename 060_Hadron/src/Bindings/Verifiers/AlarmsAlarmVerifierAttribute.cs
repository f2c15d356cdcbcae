using System;
using System.Linq;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Messages;

namespace Hadron.Bindings.Verifiers
{
    /// <summary>
    /// This class verifies if the Alarm Variable is valid: have the same dimensions of the variable and is BOOL/BIT.
    /// And, after the first valid variable, the rest also need to be valid an consistent with the first. If there is
    /// one variable that has the same dimension of the input variable, the rest need to be like the first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AlarmsAlarmVerifierAttribute : Attribute, IDeviceVerifier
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
            CpuAlarmsBinding alarmBinding = deviceBinding as CpuAlarmsBinding;
            // Type and shape are checked only for a valid alarm variable. An invalid or empty one
            // always passes.
            if (alarmBinding.IsAlarmValid)
            {
                // This comparison is exact, so "bool" in lower case fails here. The alarm verifier
                // above ignores case.
                if (!(alarmBinding.AlarmDataType == "BIT" || alarmBinding.AlarmDataType == "BOOL"))
                {
                    FullMessage = Strings.AlarmsAlarmVerifier_TypeMessage;
                    ShortMessage = Strings.AlarmsAlarmVerifier_TypeMessage;
                    Severity = Severity.Error;
                    IsDeniedSave = false;
                    return false;
                }
                else if (alarmBinding.InputArrayDimensions.Count != alarmBinding.AlarmArrayDimensions.Count)
                {
                    if (alarmBinding.InputArrayDimensions.Count == 0)
                    {
                        FullMessage = Strings.AlarmsAlarmVerifier_ShouldBeSingleVar;
                    }
                    else
                    {
                        FullMessage = Strings.AlarmsAlarmVerifier_ShouldBeArray;
                    }

                    ShortMessage = FullMessage;
                    Severity = Severity.Error;
                    IsDeniedSave = false;
                    return false;
                }
                else if (!alarmBinding.InputSize.Equals(alarmBinding.AlarmSize))
                {
                    FullMessage = Strings.AlarmsAlarmVerifier_SizeMessage;
                    ShortMessage = Strings.AlarmsAlarmVerifier_SizeMessage;
                    Severity = Severity.Error;
                    IsDeniedSave = false;
                    return false;
                }
            }

            return true;
        }
    }
}
