using System;
using System.Globalization;
using System.Linq;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Messages;

namespace Hadron.Bindings.Verifiers
{
    /// <summary>
    /// Class that verifies if the alarm variable is a valid variable and has the right BIT or BOOL.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AlarmDataTypeVerifierAttribute : Attribute, IDeviceVerifier
    {
        #region IDeviceVerifier Members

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
            // This is a direct cast, so a binding of any other type gives null and fails at the
            // first member access below.
            CpuEventsGroupingAlarmBinding alarmBinding = deviceBinding as CpuEventsGroupingAlarmBinding;

            DeviceAdapter deviceAdapter = new DeviceAdapter();
            deviceAdapter.AddDeviceBindType(new Type[] { typeof(CpuEventsGroupingBinding) });

            // Events routing counts as configured when the device tree under this meta object
            // holds at least one CpuEventsGroupingBinding.
            bool isEventsRoutingConfigured = deviceAdapter.LoadDevices(deviceBinding.MetaObject).Any();

            bool isAlarmConfigured = !string.IsNullOrWhiteSpace(alarmBinding.AlarmExcessiveDelay)
                && alarmBinding.IsValidVariable && !string.IsNullOrWhiteSpace(alarmBinding.VariableDataType);

            string messageVerify = null;
            // If routing exists, an alarm variable must be set. If an alarm variable is set, it
            // must be a single BIT or BOOL. If neither is set, the check
            // passes.
            if (isEventsRoutingConfigured && !isAlarmConfigured)
            {
                messageVerify = string.Format(
                    CultureInfo.InvariantCulture,
                    Strings.CpuEventsGroupAlarmNeedVariable_Message);
            }
            else if (isAlarmConfigured)
            {
                bool singleDimension = alarmBinding.VariableSize == 1;
                string dataType = alarmBinding.VariableDataType;
                // The type match ignores case, so "bool" and "Bit" are accepted.
                bool validDataType = dataType.Equals("BIT", StringComparison.OrdinalIgnoreCase) ||
                                     dataType.Equals("BOOL", StringComparison.OrdinalIgnoreCase);

                if (!singleDimension || !validDataType)
                {
                    messageVerify = string.Format(
                        CultureInfo.InvariantCulture,
                        Strings.InputVerifier_DataType,
                        alarmBinding.AlarmExcessiveDelay,
                        "BIT",
                        "BOOL");
                }
            }

            if (!string.IsNullOrWhiteSpace(messageVerify))
            {
                this.FullMessage = messageVerify;
                this.ShortMessage = messageVerify;
                this.Severity = Severity.Error;
                // The error is shown with Error severity, but saving is still allowed.
                this.IsDeniedSave = false;
                return false;
            }

            return true;
        }
        #endregion
    }
}
