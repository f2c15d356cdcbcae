/*
 * Reads and writes a text parameter, adding or removing single quotes only when the editor reports
 * the element's base type as STRING, compared after upper-casing. GetValue strips one enclosing
 * pair of quotes and SetValue wraps non-empty input in quotes, so "abc" is stored as "'abc'" and
 * read back as "abc". The value-only FormatValue converts with the invariant culture; the
 * editor-aware one returns an empty string.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    /// <summary>
    /// Class used to manage an String value of a variable.
    /// </summary>
	internal class DefaultStringAccessProvider : IValueAccessProvider
    {
        public string FormatValue(object value)
        {
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public string FormatValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            return string.Empty;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", Justification = "TODO: Fix and remove this when possible.")]
        public object GetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            string currentValue = deviceEditor.GetDataElementValue(paramRef);
            if (deviceEditor.GetDataElementBaseType(paramRef).ToUpper() == "STRING" && !string.IsNullOrEmpty(currentValue))
            {
                int length = currentValue.Length;
                // The length must exceed 1, so a lone "'" is returned unchanged, while "''"
                // becomes an empty string.
                if (length > 1 && currentValue[0] == '\'' && currentValue[length - 1] == '\'')
                    currentValue = currentValue.Substring(1, length - 2);
            }

            return currentValue;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", Justification = "TODO: Fix and remove this when possible.")]
        public void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            // value is converted with ToString before any other use, so it must be non-null here;
            // empty text is stored without quotes.
            if (deviceEditor.GetDataElementBaseType(paramRef).ToUpper() == "STRING" && !string.IsNullOrEmpty(value.ToString()))
                value = "'" + value + "'";

            string v = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(v, paramRef);
        }
    }
}
