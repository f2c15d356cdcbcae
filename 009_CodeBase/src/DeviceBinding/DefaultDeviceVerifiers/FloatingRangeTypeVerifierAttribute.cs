/*
 * Verifies a floating-point property of a device binding against the limits in its
 * PropertyDescription. The property is found by name through reflection, its current value is
 * turned into text, and TypeHelper.VerifyIsValidValue decides whether it is valid. A failure fills
 * FullMessage and ShortMessage with the same out-of-range text, sets Error severity, denies saving
 * and returns false. A valid value returns true.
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
    public sealed class FloatingRangeTypeVerifierAttribute : Attribute, IDeviceVerifier
    {
        public FloatingRangeTypeVerifierAttribute(
            PropertyDescription propertyDescription)
        {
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
            // The runtime type is read once and reused for both the property lookup and the
            // IAllowVerifier type test.
            Type deviceBindingType = deviceBinding.GetType();

            // Obtain the value from the device binding.
            PropertyInfo prop = deviceBindingType.GetProperties().First(property => property.Name == PropertyName);
            if (prop != null)
            {
                // Plain ToString uses the current culture, so a double 0.1 is checked as "0,1"
                // under a comma-decimal culture.
                string floatingValue = prop.GetValue(deviceBinding, null).ToString();

                if (Helper.TypeHelper.VerifyIsValidValue(PropertyDescription, floatingValue) != CodeBase.Helper.VerificationsResult.NoError)
                {
                    bool deniedSave = true;

                    if (!deniedSave && typeof(CodeBase.Verifiers.IAllowVerifier).IsAssignableFrom(deviceBindingType) && !(deviceBinding as CodeBase.Verifiers.IAllowVerifier).AllowVerify(PropertyDescription))
                    {
                        return true;
                    }

                    // This value will not be the same that the text displayed in the Parameter Manager UI.
                    string msg = string.Format(
                        CultureInfo.InvariantCulture, Strings.DeviceDataGrid_OutOfRange, floatingValue, MinValue.ToString(CultureInfo.InvariantCulture), MaxValue.ToString(CultureInfo.InvariantCulture));
                    FullMessage = msg;
                    ShortMessage = msg;
                    Severity = Severity.Error;
                    // As in the default range verifier, the result fields change only on failure
                    // and keep their values across later passing calls.
                    IsDeniedSave = deniedSave;

                    return false;
                }
            }

            return true;
        }
    }
}
