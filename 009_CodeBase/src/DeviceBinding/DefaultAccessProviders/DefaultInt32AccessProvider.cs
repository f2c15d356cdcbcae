/*
 * Stores an int parameter as invariant integer text. SetValue and the value-only FormatValue use
 * Convert.ToInt32, which rounds fractions to even and throws on overflow. GetValue uses int.Parse
 * with no empty check, so empty or non-numeric stored text throws. The editor-aware FormatValue
 * returns an empty string.
 */
using System.Globalization;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    /// <summary>
    /// Class used to manage an Int32 value of a variable.
    /// </summary>
	internal class DefaultInt32AccessProvider : IValueAccessProvider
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
            return int.Parse(deviceEditor.GetDataElementValue(paramRef), CultureInfo.InvariantCulture);
        }

        public void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            string v = System.Convert.ToInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(v, paramRef);
        }
    }
}
