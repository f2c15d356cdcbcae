using CodeBase.Customization.Serializable;
using System.Linq;
using CodeBase.Helper;

namespace CodeBase.Customization
{
    /// <summary>
    /// Represents a property of task as string.
    /// </summary>
    /// <seealso cref="CodeBase.Customization.ITaskValue{System.String}" />
    public class StringTaskValue : ITaskValue<string>
    {
        private OemValue _value;
        private SplittedOemValues _acceptedValues;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringTaskValue"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public StringTaskValue(OemValue value)
        {
            // A missing element becomes an empty OemValue so later members never have to check for
            // null; HasValue keeps the distinction.
            if (value == null)
            {
                this.HasValue = false;
                value = new OemValue();
            }
            else
            {
                this.HasValue = true;
            }

            _value = value;
            // Splits the space-separated accepted values; a null Value means free setting.
            _acceptedValues = new SplittedOemValues(_value.Value);
        }


        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <value>The default value.</value>
        public string DefaultValue
        {
            get
            {
                if (this.IsReadOnly)
                {
                    // When read-only, the first accepted value wins over any Default attribute.
                    return this.ValidValues[0];
                }

                // May be null when the element has no Default attribute.
                return _value.Default;
            }
        }

        /// <summary>
        /// Gets the valid values.
        /// </summary>
        /// <value>The valid values.</value>
        public string[] ValidValues
        {
            get { return _acceptedValues.Values; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly
        {
            get { return _acceptedValues.IsReadOnly; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has at least one value including the default value.
        /// </summary>
        /// <value><c>true</c> if this instance has value; otherwise, <c>false</c>.</value>
        public bool HasValue { get; private set; }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The type converted value.</returns>
        public string Convert(string value)
        {
            // Strings need no conversion; this exists only to satisfy ITaskValue.
            return value;
        }

        /// <summary>
        /// Valides the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if is valid value; otherwise, <c>false</c></returns>
        public bool ValidadeValue(string value)
        {
            if (!this.HasValue)
            {
                // With no element in the file, any value is accepted.
                return true;
            }

            // An empty accepted-value list also means free setting. The match is case-sensitive,
            // e.g. "Fast" does not match "fast".
            return ValidValues.Length == 0 || ValidValues.Contains(value);
        }
    }
}
