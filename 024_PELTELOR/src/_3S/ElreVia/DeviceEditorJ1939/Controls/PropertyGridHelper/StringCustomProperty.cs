/*
 * Makes a string property for a property grid that is edited as plain text, in the framework's
 * multi-line string editor, or through a drop-down of fixed values. SetDropDownStyle stores the
 * list, and the Converter getter turns it into a ListConverter. GetEditor picks the multi-line
 * editor only when MultLineEditor is set.
 */
using System.ComponentModel;
using System.Drawing.Design;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    /// <summary>
    /// A text property, edited in a line, in a multi-line editor, or picked from a drop-down list.
    /// </summary>
    public class StringCustomProperty : CustomProperty
    {
        /// <summary>
        /// Null until SetDropDownStyle is called; while it is null the base converter is used and
        /// no list appears.
        /// </summary>
        private string[] _astValues;
        private bool _bFreeText;

        public StringCustomProperty(uint uiKey, string stName, string stDescription, string stCategory, string stValue)
            : base(uiKey, stName, stDescription, stCategory, stValue, typeof(string))
        {
        }

        public bool MultLineEditor { get; set; }

        /// <summary>
        /// Offers the values in a drop-down list; with bFreeText other text may be typed too.
        /// </summary>
        public void SetDropDownStyle(string[] astValues, bool bFreeText)
        {
            _astValues = astValues;
            _bFreeText = bFreeText;
        }

        public override TypeConverter Converter
        {
            // A new ListConverter is built on every read, so a list set later takes effect at the
            // next read. Exclusive is the inverse of free text: with bFreeText false, the grid
            // rejects values that are not in the list.
            get { return _astValues == null ? base.Converter : new ListConverter(_astValues, !_bFreeText); }
        }

        public override object GetEditor(System.Type editorBaseType)
        {
            // Only UITypeEditor requests get the multi-line editor; other editor base types still
            // go to the base class.
            if (MultLineEditor && editorBaseType == typeof(UITypeEditor))
                return new System.ComponentModel.Design.MultilineStringEditor();
            return base.GetEditor(editorBaseType);
        }

        private class ListConverter : StringConverter
        {
            private readonly string[] _astValues;
            private readonly bool _bExclusive;

            public ListConverter(string[] astValues, bool bExclusive)
            {
                _astValues = astValues;
                _bExclusive = bExclusive;
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return _bExclusive;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(_astValues);
            }
        }
    }
}
