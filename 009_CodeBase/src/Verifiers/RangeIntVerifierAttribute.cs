/*
 * Property attribute that checks an integer value on a device binding against an inclusive range.
 * Verifier finds the named property by reflection, turns its value into a string and parses that
 * as an int. On failure it fills the message, severity and deny-save properties and returns false.
 * A passing check leaves those properties unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

using CodeBase.DeviceBinding;

using PELTELOR.ElreVia.Core.Messages;

namespace CodeBase.Verifiers
{
    /// <summary>
    /// Attribute to use in the <see cref="DeviceBinding"/> interface implementation classes
    /// to verify if a value is within a given range.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class RangeIntVerifierAttribute : Attribute, IDeviceVerifier
    {
        public RangeIntVerifierAttribute(string propertyName, int minValue, int maxValue)
        {
            PropertyName = propertyName;
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public string PropertyName { get; private set; }

        public int MinValue { get; private set; }

        public int MaxValue { get; private set; }

        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // Matches the name exactly and case-sensitively, taking the first matching property.
            var property = deviceBinding.GetType().GetProperties().FirstOrDefault(p => p.Name == PropertyName);
            if (property != null)
            {
                // The value goes through ToString, so any property whose text parses as an int is
                // accepted.
                var valueStr = property.GetValue(deviceBinding, null).ToString();
                if (!int.TryParse(valueStr, out int value))
                {
                    throw new ArgumentException("This verifier show be used only in int properties.");
                }

                // Bounds are inclusive: with min 0 and max 10, 10 passes and 11 fails.
                if (value < MinValue || value > MaxValue)
                {
                    // The format arguments are the raw value text, the minimum and the maximum, in
                    // that order.
                    var fullMessage = string.Format(CultureInfo.InvariantCulture, Strings.DeviceDataGrid_OutOfRange, valueStr, MinValue, MaxValue);
                    FullMessage = fullMessage;
                    ShortMessage = fullMessage;
                    Severity = Severity.Error;
                    IsDeniedSave = true;
                    return false;
                }
            }
            else
            {
                throw new ArgumentException("The propertyName parameter shoud match the name of the range int property to be verified.");
            }

            return true;
        }
    }
}
