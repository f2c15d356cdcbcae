using System;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.DeviceBinding;
using CodeBase.Helper;

namespace CodeBase.Verifiers
{
    /// <summary>
    /// Represents an attribute to verify whether a binding's property contains a valid IP Address.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IPAddressVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// Accepts only a bracketed list of four numbers, e.g. "[192, 168, 0, 1]", with spaces
        /// allowed anywhere.
        /// </summary>
        private static readonly Regex _IPAddressRegex = new Regex(@"^\s*\[(\s*\d+\s*,){3}\s*\d+\s*\]\s*$", RegexOptions.Compiled);

        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1311:StaticReadonlyFieldsMustStartWithUpperCase", Justification = "Reviewed.")]
        private static readonly Regex _NumberWord = new Regex(@"\b\d+\b", RegexOptions.Compiled);

        /// <summary>
        /// Initializes a new instance of the <see cref="IPAddressVerifierAttribute"/> class.
        /// </summary>
        /// <param name="positionId">The configuration's property position id.</param>
        public IPAddressVerifierAttribute(long positionId)
        {
            PositionId = positionId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IPAddressVerifierAttribute"/> class.
        /// </summary>
        /// <param name="positionId">The configuration's position array id.</param>
        /// <param name="offset">The configuration's position offset.</param>
        public IPAddressVerifierAttribute(long positionId, short offset)
        {
            PositionId = positionId;
            Offset = offset;
        }

        /// <summary>
        /// Gets the binding's property position id.
        /// </summary>
        public long PositionId { get; private set; }

        /// <summary>
        /// Gets the binding's property position offset.
        /// </summary>
        public Nullable<short> Offset { get; private set; }

        /// <summary>
        /// Gets the full message.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the short message.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets the severity.
        /// </summary>
        /// <value>The severity.</value>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets the value of flag that define whether is to deny the tool to save the current project.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Executes the verification.
        /// </summary>
        /// <param name="deviceBinding">The device binding instance.</param>
        /// <returns>The verification result.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            Type type = deviceBinding.GetType();

            // Offset null means the property is found by position id alone; the error text below
            // reports whichever form was used.
            PropertyInfo propertyInfo = DeviceAdapter.GetPropertyInfo(type, PositionId, Offset);

            if (propertyInfo == null)
            {
                if (!Offset.HasValue)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, @"The property with position id {0} does not exist in the binding.", PositionId));
                }

                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, @"The property with position id {0} and offset {1} does not exist in the binding.", PositionId, Offset));
            }

            DeviceAdapter adapter = new DeviceAdapter();
            adapter.AddDeviceBindType(new[] { type });
            PropertyDescription description = adapter.GetPropertyDescription(type, propertyInfo.Name);

            // A binding can opt out of the check per property; when it does, the value counts as
            // valid.
            if (typeof(IAllowVerifier).IsAssignableFrom(type) && !((IAllowVerifier)deviceBinding).AllowVerify(description))
            {
                return true;
            }

            // A null value is reported as a malformed format.
            object value = propertyInfo.GetValue(deviceBinding, null);

            // A malformed format blocks saving, like an out-of-range field; a well-formed but
            // rejected address only reports the error.
            if (value == null || !_IPAddressRegex.IsMatch(value.ToString()))
            {         
                SetErrorConfig(Strings.IPAddressVerifier_InvalidIPAddressFormat, true);
                return false;
            }

            foreach (object match in _NumberWord.Matches(value.ToString()))
            {
                int number;

                // The regex allows very long digit runs; TryParse fails on ones too big for int,
                // so they are rejected as out of range as well.
                if (!int.TryParse(match.ToString(), out number) || number > 255 || number < 0)
                {
                    SetErrorConfig(Strings.EthernetHelper_InvalidIpOnField_ShortMessage, true);
                    return false;
                }
            }

            // Runs only after the format and field checks, so the conversion gets four fields from
            // 0 to 255.
            IPAddress ipAddress = NetworkHelper.GetIPAddress(ParameterHelper.ToIPAddress(value.ToString()));
            if (!NetworkHelper.IsValidIPAddress(ipAddress))
            {
                SetErrorConfig(string.Format(CultureInfo.InvariantCulture, Strings.EthernetHelper_InvalidIp_FullMessage, ipAddress.ToString()), false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Full and short messages are the same text here.
        /// </summary>
        private void SetErrorConfig(string message, bool isDeniedToSave)
        {
            FullMessage = message;
            ShortMessage = message;
            Severity = Severity.Error;
            IsDeniedSave = isDeniedToSave;
        }
    }
}
