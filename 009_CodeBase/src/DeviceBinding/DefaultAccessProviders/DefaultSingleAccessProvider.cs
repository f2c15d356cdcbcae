/*
 * Stores a float parameter as invariant text in the "G9" format, which writes enough digits to
 * parse back to the same float; for example, 0.1f is written as "0.100000001". GetValue's
 * float.Parse throws on empty or non-numeric text. The editor-aware FormatValue returns an empty
 * string.
 */
using System.Globalization;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    /// <summary>
    /// Class used to manage an Single value of a variable.
    /// </summary>
	internal class DefaultSingleAccessProvider : IValueAccessProvider
    {
        public string FormatValue(object value)
        {
            return System.Convert.ToSingle(value, CultureInfo.InvariantCulture).ToString("G9", CultureInfo.InvariantCulture);
        }

        public string FormatValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            return string.Empty;
        }

        public object GetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            return float.Parse(deviceEditor.GetDataElementValue(paramRef), CultureInfo.InvariantCulture);
        }

        public void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            string v = System.Convert.ToSingle(value, CultureInfo.InvariantCulture).ToString("G9", CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(v, paramRef);
        }
    }
}
