/*
 * Converts device parameter values between unsigned 32-bit integers and invariant-culture text.
 * Reads parse the data element's string into a UInt32, and writes convert the given value to
 * UInt32 before storing its decimal text.
 */
using System;
using System.Globalization;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    internal class DefaultUInt32AccessProvider : IValueAccessProvider
    {
        public string FormatValue(object value)
        {
            return Convert.ToUInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        public string FormatValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            return string.Empty;
        }

        public object GetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            // Parsing uses the invariant culture, so stored text outside 0 to 4294967295 makes
            // Parse throw instead of returning a value.
            return UInt32.Parse(deviceEditor.GetDataElementValue(paramRef), CultureInfo.InvariantCulture);
        }

        public void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            // Converting before formatting means a value of 7.6 is stored as "8", while -1 throws
            // OverflowException before anything is written.
            string strValue = Convert.ToUInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(strValue, paramRef);
        }
    }
}
