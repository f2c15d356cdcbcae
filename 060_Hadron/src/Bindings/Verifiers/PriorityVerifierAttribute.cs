namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using CodeBase.DeviceBinding;
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Defines a set of properties and methods that are required by a class which to mark a <see cref="PriorityVerifierAttribute"/>.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class PriorityVerifierAttribute : Attribute, IDeviceVerifier, IPropertyVerifier
    {
        /// <summary>
        /// The property information
        /// </summary>
        private PropertyInfo _propertyInfo;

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
        /// Sets the property information.
        /// </summary>
        /// <param name="propertyInfo">The property information.</param>
        public void SetPropertyInfo(PropertyInfo propertyInfo)
        {
            this._propertyInfo = propertyInfo;
        }

        /// <summary>
        /// Performs validation for a class which to mark a <see cref="PriorityVerifierAttribute"/>.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>
        /// True if the validation is successful otherwise false.
        /// </returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // A non-CpuBinding argument gets past this check as a null cpuBinding and then throws
            // when it is read in HasPriorityConflict.
            if (deviceBinding == null)
            {
                throw new ArgumentNullException("deviceBinding");
            }

            var cpuBinding = deviceBinding as CpuBinding;

            // SetMessageError always returns false, so this returns true when there is no conflict
            // and otherwise fills in the message and returns false.
            return !this.HasPriorityConflict(cpuBinding) || this.SetMessageError();
        }

        /// <summary>
        /// Determines whether the specified cpu binding has priority conflict.
        /// </summary>
        /// <param name="cpuBinding">The cpu binding.</param>
        /// <returns>
        ///   <c>true</c> if the specified cpu binding has priority conflict; otherwise, <c>false</c>.
        /// </returns>
        private bool HasPriorityConflict(CpuBinding cpuBinding)
        {
            // SetPropertyInfo must be called before Verifier, because _propertyInfo is read
            // without a null check.
            var isCheckingControlCenterPriority = this._propertyInfo.Name == "ControlCenterPriority";
            var isCheckingSntpPriority = this._propertyInfo.Name == "SntpPriority";
            var isCheckingPtpPriority = this._propertyInfo.Name == "PtpPriority";
            // A pair conflicts only when both of its sources are enabled and their priorities are
            // equal.
            var isThereSamePrioritySntpControlCenter = cpuBinding.EnableControlCenter && cpuBinding.EnableSntp && cpuBinding.ControlCenterPriority == cpuBinding.SntpPriority;
            var isThereSamePriorityPtpControlCenter = cpuBinding.EnableControlCenter && cpuBinding.EnablePtp && cpuBinding.ControlCenterPriority == cpuBinding.PtpPriority;
            var isThereSamePrioritySntpPtp = cpuBinding.EnableSntp && cpuBinding.EnablePtp && cpuBinding.SntpPriority == cpuBinding.PtpPriority;

            // A conflict is reported only on the properties of the sources involved in the clash;
            // for example, an SNTP/PTP clash is not reported on ControlCenterPriority.
            return (isThereSamePrioritySntpControlCenter && (isCheckingControlCenterPriority || isCheckingSntpPriority)) || (isThereSamePriorityPtpControlCenter && (isCheckingControlCenterPriority || isCheckingPtpPriority)) || (isThereSamePrioritySntpPtp && (isCheckingPtpPriority || isCheckingSntpPriority));
        }

        /// <summary>
        /// Sets the message error.
        /// </summary>
        /// <returns>False.</returns>
        private bool SetMessageError()
        {
            this.FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.PriorityVerifier_SynchronismSourcesSamePriority);
            this.ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.PriorityVerifier_SynchronismSourcesSamePriority);
            this.Severity = Severity.Error;
            this.IsDeniedSave = false;
            return false;
        }
    }
}
