namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Globalization;
    using System.Net;
    using CodeBase.DeviceBinding;
    using CodeBase.Helper;
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Defines a set of properties and methods that are required by a class which to mark a <see cref="IPAddressSntpServerVerifierAttribute"/>.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class IPAddressSntpServerVerifierAttribute : Attribute, IDeviceVerifier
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
        ///   <c>true</c> if this instance is denied save; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Performs validation for a class which to mark a <see cref="IPAddressSntpServerVerifierAttribute"/>.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>
        /// True if the validation is successful otherwise false.
        /// </returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var cpuBinding = deviceBinding as CpuBinding;
            // The second address is converted to its string form so it can be compared with the
            // broadcast and any addresses; when it is either of these, the second server counts as
            // unset.
            string ipAddressSecondServer = TypeHelper.ToIPAddress(cpuBinding.SntpIPAddressSecondServer);
            // An unset second server never clashes with the first, even when the two raw values
            // are equal.
            bool isValidSecondServer = (ipAddressSecondServer != IPAddress.Broadcast.ToString()) && (ipAddressSecondServer != IPAddress.Any.ToString());

            // The raw values are compared, not the converted strings, and the check applies only
            // while SNTP is enabled.
            if (cpuBinding.EnableSntp && isValidSecondServer && (cpuBinding.SntpIPAddressFirstServer == cpuBinding.SntpIPAddressSecondServer))
            {
                this.FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.IPAddressSntpServerVerifier_SntpServersSameIpAddress);
                this.ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.IPAddressSntpServerVerifier_SntpServersSameIpAddress);
                this.Severity = Severity.Error;
                this.IsDeniedSave = false;

                return false;
            }

            return true;
        }
    }
}
