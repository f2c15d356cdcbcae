/*
 * Holds three access providers. The UInt16 and Byte providers store unsigned integers as invariant
 * text through Convert.ToUInt16 or Convert.ToByte, which throw on out-of-range input. Byte's
 * GetValue returns 0 for null or empty text, while UInt16's parses directly and throws. The
 * collection provider writes a sequence of strings as a bracketed, quoted list capped at the array
 * size taken from the element's base type, and reads that form back into a string array; its
 * value-only FormatValue returns an empty string.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    /// <summary>
    /// Class used to manage an Unsigned Int16 value of a variable.
    /// </summary>
	internal class DefaultUInt16AccessProvider : IValueAccessProvider
    {
        public string FormatValue(object value)
        {
            return System.Convert.ToUInt16(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        public string FormatValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            return string.Empty;
        }

        public object GetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            return ushort.Parse(deviceEditor.GetDataElementValue(paramRef), CultureInfo.InvariantCulture);
        }

        public void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            string text = System.Convert.ToUInt16(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(text, paramRef);
        }
    }

    /// <summary>
    /// Class used to manage an Byte value of a variable.
    /// </summary>
	internal class DefaultByteAccessProvider : IValueAccessProvider
    {
        public string FormatValue(object value)
        {
            return System.Convert.ToByte(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        public string FormatValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            return string.Empty;
        }

        public object GetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            string currentValue = deviceEditor.GetDataElementValue(paramRef);

            if (string.IsNullOrEmpty(currentValue))
                return (byte)0;

            return byte.Parse(currentValue, CultureInfo.InvariantCulture);
        }

        public void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            string v = System.Convert.ToByte(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(v, paramRef);
        }
    }

    /// <summary>
    /// Class used to manage an Collection value of a variable.
    /// </summary>
	internal class DefaultCollectionStringAccessProvider : IValueAccessProvider
    {
        public string FormatValue(object value)
        {
            return string.Empty;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        public string FormatValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            // Input that is not a sequence of strings formats as an empty string.
            System.Collections.Generic.IEnumerable<string> stringValues = value as System.Collections.Generic.IEnumerable<string>;

            if (stringValues == null)
                return string.Empty;

            int count = stringValues.Count();

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // The list is cut to the smaller of the item count and the size
            // CommonCode.GetArraySize reads from the base type. Example: items a, b, c with size 2
            // give "['a', 'b']"; zero items or zero size give an empty string.
            int arraySize = CommonCode.GetArraySize(deviceEditor.GetDataElementBaseType(paramRef));

            int maxArraySize = (count > arraySize) ? arraySize : count;

            if (maxArraySize > 0)
            {
                sb.Append("[");
                for (int i = 0; i < maxArraySize; i++)
                {
                    // Items are wrapped in single quotes as they are, with no escaping.
                    sb.AppendFormat("'{0}'", stringValues.ElementAt(i));

                    if ((i + 1) < maxArraySize)
                        sb.Append(", ");
                }
                sb.Append("]");
            }

            return System.Convert.ToString(sb, CultureInfo.InvariantCulture);
        }

        public object GetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            string value = deviceEditor.GetDataElementValue(paramRef);

            // The whole text must start with "['" and end with "']"; the greedy Items group takes
            // everything between. Example: "['a', 'b']" captures "a', 'b". Text in any other form,
            // including the empty string written for zero items, reads back as an empty array,
            // while "['']" gives one empty item.
            System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex(@"^\['(?<Items>.*)'\]$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            System.Text.RegularExpressions.Match match = rex.Match(value);

            // There is one match if the value is an array, otherwise it's a simple string and array is empty
            if (match.Length == 0)
                return new string[0];

            string valueTrim = match.Groups["Items"].ToString();

            // Splitting on each "', '" separator turns the capture into items; "['a']" gives a
            // one-element array.
            return System.Text.RegularExpressions.Regex.Split(valueTrim, @"', '");
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        public void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {

            // Builds the same text as the editor-aware FormatValue and stores it; input that is
            // not a sequence of strings leaves the stored value unchanged.
            System.Collections.Generic.IEnumerable<string> stringValues = value as System.Collections.Generic.IEnumerable<string>;

            if (stringValues == null)
                return;

            int count = stringValues.Count();

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            int arraySize = CommonCode.GetArraySize(deviceEditor.GetDataElementBaseType(paramRef));
            int maxArraySize = (count > arraySize) ? arraySize : count;

            if (maxArraySize > 0)
            {
                sb.Append("[");
                for (int i = 0; i < maxArraySize; i++)
                {
                    sb.AppendFormat("'{0}'", stringValues.ElementAt(i));

                    if ((i + 1) < maxArraySize)
                        sb.Append(", ");
                }
                sb.Append("]");
            }

            string formattedValue = System.Convert.ToString(sb, CultureInfo.InvariantCulture);

            deviceEditor.SetDataElementValue(formattedValue, paramRef);
        }
    }
}
