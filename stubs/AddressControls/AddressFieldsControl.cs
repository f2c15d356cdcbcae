// Stand-in for the address control libraries: a text box holding fields of numbers separated by
// one character; it raises FieldChangedEvent when the text changes.
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace FlexFieldControlLib
{
    public class AddressFieldsControl<TArgs> : TextBox where TArgs : EventArgs, new()
    {
        private readonly char _separator;
        private readonly NumberStyles _style;
        private readonly string _format;
        private int _nFieldCount;

        public event EventHandler<TArgs> FieldChangedEvent;

        protected AddressFieldsControl(int nFieldCount, char separator, NumberStyles style, string format)
        {
            _nFieldCount = nFieldCount;
            _separator = separator;
            _style = style;
            _format = format;
            Text = string.Join(separator.ToString(), Enumerable.Repeat(0.ToString(format), nFieldCount));
        }

        public int FieldCount
        {
            get { return _nFieldCount; }
            set { _nFieldCount = value; SetAddressBytes(GetAddressBytes()); }
        }

        /// <summary>
        /// This stub only stores AllowInternalTab and AutoHeight, unlike the library control, which
        /// uses them to let Tab move between its fields and to fit its height to the font.
        /// </summary>
        public bool AllowInternalTab { get; set; }

        public bool AutoHeight { get; set; }

        /// <summary>The fields as bytes (zero for a field that is not a byte).</summary>
        public byte[] GetAddressBytes()
        {
            string[] parts = (Text ?? string.Empty).Split(_separator);
            return Enumerable.Range(0, _nFieldCount).Select(i => { byte b; return i < parts.Length && byte.TryParse(parts[i].Trim(), _style, CultureInfo.InvariantCulture, out b) ? b : (byte)0; }).ToArray();
        }

        public void SetAddressBytes(byte[] abValues)
        {
            Text = string.Join(_separator.ToString(), Enumerable.Range(0, _nFieldCount).Select(i => (i < abValues.Length ? abValues[i] : 0).ToString(_format)));
        }

        public void SetValue(int nField, int nValue)
        {
            byte[] abValues = GetAddressBytes();
            if (nField >= 0 && nField < abValues.Length)
            {
                abValues[nField] = (byte)nValue;
                SetAddressBytes(abValues);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FieldChangedEvent?.Invoke(this, new TArgs());
        }
    }
}
