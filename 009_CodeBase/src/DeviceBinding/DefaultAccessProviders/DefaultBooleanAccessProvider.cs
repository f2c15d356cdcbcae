/*
 * Reads and writes a boolean parameter whose stored text may be a number or a word, and keeps the
 * stored style when writing. GetValue, SetValue and the editor-aware FormatValue each first fetch
 * the current stored text. If it parses as an int, the boolean maps to "1" or "0". Otherwise it
 * becomes "True" or "False", kept as is when the stored text is exactly one of those and
 * upper-cased in all other cases. The value-only FormatValue returns an empty string.
 */
using System;
using System.Globalization;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    /// <summary>
    /// Class used to manage an Bool value of a variable.
    /// </summary>
	internal class DefaultBooleanAccessProvider : IValueAccessProvider
    {
        public string FormatValue(object value)
        {
            return string.Empty;
        }

        public string FormatValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            string dataElementValue = deviceEditor.GetDataElementValue(paramRef);
            if (int.TryParse(dataElementValue, out _))
                return System.Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? "1" : "0";

            string v = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            string f = false.ToString(CultureInfo.InvariantCulture);
            string t = true.ToString(CultureInfo.InvariantCulture);

            return StringComparer.Ordinal.Equals(dataElementValue, f) || StringComparer.Ordinal.Equals(dataElementValue, t) ? v : v.ToUpperInvariant();
        }

        public object GetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            string value = deviceEditor.GetDataElementValue(paramRef);

            // Examples: "0" gives false, "7" gives true, null or empty gives false, and "TRUE"
            // gives true because bool.Parse ignores case; any other text throws FormatException.
            return int.TryParse(value, out int numericValue) ? numericValue != 0 : string.IsNullOrEmpty(value) ? false : bool.Parse(value);
        }

        public void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            string dataElementValue = deviceEditor.GetDataElementValue(paramRef);
            if (int.TryParse(dataElementValue, out _))
            {
                if (System.Convert.ToBoolean(value, CultureInfo.InvariantCulture))
                {
                    deviceEditor.SetDataElementValue("1", paramRef);
                }
                else
                {
                    deviceEditor.SetDataElementValue("0", paramRef);
                }
            }
            else
            {
                string v = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                string f = false.ToString(CultureInfo.InvariantCulture);
                string t = true.ToString(CultureInfo.InvariantCulture);

                // Stored "FALSE" with new value true writes "TRUE"; stored "False" writes "True";
                // empty stored text also takes the upper-case branch.
                if (StringComparer.Ordinal.Equals(dataElementValue, f) || StringComparer.Ordinal.Equals(dataElementValue, t))
                    deviceEditor.SetDataElementValue(v, paramRef);
                else
                    deviceEditor.SetDataElementValue(v.ToUpperInvariant(), paramRef);
            }
        }
    }
}
