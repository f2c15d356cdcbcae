/*
 * Text-box cell editor that converts values to and from strings with the invariant culture instead
 * of the current one. For example, 1.5 is shown and parsed as "1.5" even where the current culture
 * writes "1,5". The converter is found the same way as in the base editor, and it returns null
 * when there is no value or no string conversion. A shared instance serves as the default and
 * fallback editor.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.ComponentModel;


namespace PELTELOR.ElreVia.PropertyView
{
    public class TextBoxCultureInvariantTreeTableViewEditor
        : TextBoxTreeTableViewEditor
    {
        protected override String ConvertToString(object value)
        {
            if (value != null)
            {
                TypeConverter tc = TypeDescriptor.GetConverter(value);
                if (tc != null)
                {
                    if(tc.CanConvertTo(typeof(String)))
                    {
                        return tc.ConvertToInvariantString(value);
                    }
                }
            }
            return null;
        }
        protected override object ConvertFromString(String stText, Type type)
        {
            if (stText != null)
            {
                TypeConverter tc = TypeDescriptor.GetConverter(type);
                if (tc != null)
                {
                    if (tc.CanConvertFrom(typeof(String)))
                    {
                        // Invariant parsing means text like "1,5" is not read as one and a half.
                        return tc.ConvertFromInvariantString(stText);
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// simple access to the view instance
        /// </summary>
        public static ITreeTableViewEditor TextBox
        {
            get
            {
                return s_textBox;
            }
        }
        #region data
        /// <summary>
        /// A single shared instance, returned by TextBox.
        /// </summary>
        static ITreeTableViewEditor s_textBox = new TextBoxCultureInvariantTreeTableViewEditor();
        #endregion
    }
}
