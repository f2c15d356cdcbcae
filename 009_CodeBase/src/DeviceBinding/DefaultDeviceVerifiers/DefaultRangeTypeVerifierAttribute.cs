/*
 * Checks one property of a device binding against the range in its PropertyDescription. It finds
 * the property by name through reflection, reads its value as text and asks
 * TypeHelper.VerifyIsValidValue for a verdict. On failure it writes one out-of-range message to
 * both FullMessage and ShortMessage, sets Error severity, denies saving and returns false. A
 * binding implementing IAllowVerifier can exclude the property before its value is read.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace CodeBase.DeviceBinding.DefaultDeviceVerifiers
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class DefaultRangeTypeVerifierAttribute : Attribute, IDeviceVerifier
    {
        public DefaultRangeTypeVerifierAttribute(
            PropertyDescription propertyDescription)
        {
            // The description is dereferenced immediately, so a null argument throws
            // NullReferenceException at construction.
            PropertyDescription = propertyDescription;
            PropertyName = PropertyDescription.PropertyName;
            MinValue = PropertyDescription.MinValue;
            MaxValue = PropertyDescription.MaxValue;
        }

        public PropertyDescription PropertyDescription { get; private set; }

        public string PropertyName { get; private set; }

        public string MinValue { get; private set; }

        public string MaxValue { get; private set; }

        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // Obtain the value from the device binding.
            PropertyInfo prop = deviceBinding.GetType().GetProperties().First(property => property.Name == PropertyName);
            if (prop != null)
            {
                CodeBase.Verifiers.IAllowVerifier allowVerifier = deviceBinding as CodeBase.Verifiers.IAllowVerifier;
                // The opt-out runs before the value is read, so an excluded property passes even
                // if its getter would return null.
                if (allowVerifier != null && !allowVerifier.AllowVerify(PropertyDescription))
                {
                    return true;
                }

                // The raw value's ToString is what gets checked, so an int 300 is judged as the
                // text "300".
                string numberValue = prop.GetValue(deviceBinding, null).ToString();

                if (Helper.TypeHelper.VerifyIsValidValue(PropertyDescription, numberValue) != CodeBase.Helper.VerificationsResult.NoError)
                {
                    string msg = string.Format(CultureInfo.InvariantCulture, Strings.DeviceDataGrid_OutOfRange, numberValue, MinValue.ToString(CultureInfo.InvariantCulture), MaxValue.ToString(CultureInfo.InvariantCulture));
                    // These fields are written only on failure, so after a later passing call they
                    // still hold the last failure's values.
                    FullMessage = msg;
                    ShortMessage = msg;
                    Severity = Severity.Error;

                    IsDeniedSave = true;
                    return false;
                }
            }

            return true;
        }
    }
}
