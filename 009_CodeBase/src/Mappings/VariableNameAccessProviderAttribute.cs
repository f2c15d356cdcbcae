namespace CodeBase.Mappings
{
    using System;

    using CodeBase.DeviceBinding;

    /// <summary>
    /// Provides a class to allow verification on variable name and a given mapping variable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VariableNameAccessProviderAttribute : Attribute, IValueAccessProvider
    {
        /// <summary>
        /// Formats the value by putting between single quotation marks (').
        /// </summary>
        /// <param name="value">Value to be formatted.</param>
        /// <returns>Formatted value.</returns>
        public string FormatValue(object value)
        {
            var val = value ?? string.Empty;

            // Null is written as an empty quoted string ''.
            return "'" + val + "'";
        }

        /// <summary>
        /// Formats the value by putting between single quotation marks (') when it is necessary.
        /// </summary>
        /// <param name="deviceEditor">Current device being used as context.</param>
        /// <param name="paramRef">Parameter reference.</param>
        /// <param name="value">Value to be formatted.</param>
        /// <returns>Formatted value.</returns>
        public string FormatValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            return string.Empty;
        }

        /// <summary>
        /// Gets the value of the datalement through the deviceEditor and parameterReference.
        /// </summary>
        /// <param name="deviceEditor">Device editor.</param>
        /// <param name="paramRef">Parameter reference.</param>
        /// <returns>The corresponding value, if isn't found return an empty string.</returns>
        public object GetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            string element = deviceEditor.ContainsDataElement(paramRef) ? deviceEditor.GetDataElementValue(paramRef) : string.Empty;

            // Every single quote is removed, not only the outer pair, so a value read back may
            // differ from the one written.
            return element.Replace("'", string.Empty);
        }

        /// <summary>
        /// Sets the value to the deviceEditor and the parameterReference.
        /// </summary>
        /// <param name="deviceEditor">Device editor.</param>
        /// <param name="paramRef">Parameter reference.</param>
        /// <param name="value">Value to be set.</param>
        public void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            string val = this.FormatValue(value);
            deviceEditor.SetDataElementValue(val, paramRef);
        }
    }
}
