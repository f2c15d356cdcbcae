/*
 * Attribute placed on a property to treat the bits selected by the constructor's Mask in an
 * integer parameter as one boolean. GetValue reports true when any masked bit is set in the stored
 * number. SetValue and the editor-aware FormatValue set or clear the masked bits and keep all
 * other bits, treating empty or unparsable stored text as 0. Example with Mask 4: stored "3" set
 * to true gives "7", and stored "7" set to false gives "3". The value-only FormatValue returns an
 * empty string.
 */
using System.Globalization;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    /// <summary>
    /// Class used to manage an Bit of an int variable.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class MaskedAccessProviderAttribute : System.Attribute, IValueAccessProvider
    {
        public MaskedAccessProviderAttribute(long mask)
        {
            Mask = mask;
        }

        public long Mask { get; private set; }

        public string FormatValue(object value)
        {
            return string.Empty;
        }

        public string FormatValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            bool formattedValue = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);

            // MaskedAccessProviderAttribute only supports integers as EIODevice can only use bool for BIT_*
            string v = deviceEditor.GetDataElementValue(paramRef);
            long newValue = long.TryParse(v, out long nv) ? nv : 0;

            if (formattedValue)
                return System.Convert.ToString(newValue | Mask, CultureInfo.InvariantCulture);

            return System.Convert.ToString(newValue & ~Mask, CultureInfo.InvariantCulture);
        }

        public object GetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            string v = deviceEditor.GetDataElementValue(paramRef);
            // A match on any bit counts: with Mask 6, stored "2" returns true because 2 & 6 is 2.
            return (((long.TryParse(v, out long value) ? value : 0) & Mask) != 0);
        }

        public void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            bool formattedValue = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            string v = deviceEditor.GetDataElementValue(paramRef);
            long newValue = long.TryParse(v, out long nv) ? nv : 0;
            if (formattedValue)
            {
                string toValue = System.Convert.ToString(newValue | Mask, CultureInfo.InvariantCulture);
                deviceEditor.SetDataElementValue(toValue, paramRef);
            }
            else
            {
                string toValue = System.Convert.ToString(newValue & ~Mask, CultureInfo.InvariantCulture);
                deviceEditor.SetDataElementValue(toValue, paramRef);
            }
        }
    }
}
