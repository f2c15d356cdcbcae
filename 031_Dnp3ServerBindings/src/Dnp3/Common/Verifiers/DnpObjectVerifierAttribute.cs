using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Messages;

namespace Dnp3.Common.Verifiers
{
    /// <summary>
    /// Base of the verifiers of DNP3 objects: a table of constraints maps a key (a data type
    /// name, a group or an object code) to the values allowed with it.
    /// </summary>
    public abstract class DnpObjectVerifierAttribute : Attribute, IDeviceVerifier
    {
        private readonly Dictionary<string, List<object>> _constraints = new Dictionary<string, List<object>>();

        public abstract bool Verifier(IDeviceBinding deviceBinding);

        /// <summary>
        /// Message shown in the properties and in the tooltip.
        /// </summary>
        public string FullMessage { get; protected set; }

        /// <summary>
        /// Message shown in the message window and in the status bar.
        /// </summary>
        public string ShortMessage { get; protected set; }

        public Severity Severity { get; protected set; }

        public bool IsDeniedSave { get; protected set; }

        protected void AddConstraint(string key, int[] values)
        {
            _constraints.Add(key, values.Cast<object>().ToList());
        }

        protected void AddConstraint(string key, Enum[] values)
        {
            _constraints.Add(key, values.Cast<object>().ToList());
        }

        /// <summary>
        /// An empty key passes (no variable bound yet); a key without constraints, or a value its
        /// constraints do not list, fails with the messages formatted with the key (item 0) and
        /// the value (item 1).
        /// </summary>
        protected bool Verifier(string key, int value, string fullMessageText, string shortMessageText)
        {
            return Verifier(key, (object)value, value.ToString(CultureInfo.InvariantCulture), fullMessageText, shortMessageText);
        }

        protected bool Verifier(string key, Enum value, string fullMessageText, string shortMessageText)
        {
            return Verifier(key, (object)value, value.ToString(), fullMessageText, shortMessageText);
        }

        private bool Verifier(string key, object value, string valueText, string fullMessageText, string shortMessageText)
        {
            if (string.IsNullOrEmpty(key))
            {
                return true;
            }

            // Keys are data type names as well as numbers, compared without regard to case.
            var constraint = _constraints.FirstOrDefault(item => item.Key.Equals(key, StringComparison.OrdinalIgnoreCase)).Value;
            if (constraint != null && constraint.Contains(value))
            {
                return true;
            }

            FullMessage = string.Format(CultureInfo.InvariantCulture, fullMessageText ?? string.Empty, key, valueText);
            ShortMessage = string.Format(CultureInfo.InvariantCulture, shortMessageText ?? string.Empty, key, valueText);
            Severity = Severity.Error;
            IsDeniedSave = false;
            return false;
        }
    }
}
