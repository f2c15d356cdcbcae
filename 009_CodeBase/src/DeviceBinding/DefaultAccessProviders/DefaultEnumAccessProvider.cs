/*
 * Stores an enum-backed parameter as invariant integer text. GetValue parses the stored text and
 * returns 0 when it is null or empty. SetValue and the value-only FormatValue convert through
 * Convert.ToInt32, so a boxed enum, a number or a numeric string are all accepted. The
 * editor-aware FormatValue returns an empty string.
 */
using System.Globalization;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    /// <summary>
    /// Class used to manage an Int value or variable but has an enum ui element linked to it.
    /// </summary>
	internal class DefaultEnumAccessProvider : IValueAccessProvider
    {
        public string FormatValue(object value)
        {
            return System.Convert.ToInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        public string FormatValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            return string.Empty;
        }

        public object GetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            string currentValue = deviceEditor.GetDataElementValue(paramRef);
            return (!string.IsNullOrEmpty(currentValue)) ? int.Parse(currentValue, CultureInfo.InvariantCulture) : 0;
        }

        public void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            string v = System.Convert.ToInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(v, paramRef);
        }
    }
}
