/*
 * Passes device parameter values through as text, so no address format is checked. Reads return
 * the data element's string unchanged, and writes store the value's invariant-culture string form.
 * As an attribute, it can be placed on a property to select this handling.
 */
using System;
using System.Globalization;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    [AttributeUsage(AttributeTargets.Property)]
    public class IPAddressAccessProviderAttribute : Attribute, IValueAccessProvider
    {
        public string FormatValue(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public string FormatValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            return string.Empty;
        }

        public object GetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            return deviceEditor.GetDataElementValue(paramRef);
        }

        public void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            // Convert.ToString turns a null value into an empty string instead of throwing.
            string strValue = Convert.ToString(value, CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(strValue, paramRef);
        }
    }
}
