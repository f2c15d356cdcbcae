using System;
using System.Windows.Forms;
using System.Globalization;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    /// <summary>
    /// TextBox for numeric value. Only numeric characters are edited.
    /// 
    /// <example>
    /// <code>
    /// NumericTextBox txt = new NumericTextBox();
    /// txt.IsFloat = true;
    /// </code>
    /// </example>
    /// </summary>
    public class NumericTextBox : TextBox
    {
        private bool isSigned;
        private bool  isFloat;

        public bool IsSigned
        {
            get { return this.isSigned; }
            set { this.isSigned = value; }
        }

        public bool IsFloat
        {
            get { return this.isFloat; }
            set { this.isFloat = value; }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // The minus sign follows the current culture, but the decimal separator is fixed to
            // '.' whatever the culture.
            NumberFormatInfo numberFormat = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;
            string decimalSeparator = ".";
            string negativeSign = numberFormat.NegativeSign;
            string keyInput = e.KeyChar.ToString();

            if (char.IsDigit(e.KeyChar))
            {
                // Digits are OK
            }
            else
                if (IsSigned && keyInput.Equals(negativeSign))
                {
                    // - (minus) is ok
                }
                else if (IsFloat && 
                         keyInput.IndexOfAny(new char[] { 'e', 'E', '+', decimalSeparator[0] }) > -1)
                {
                    // e-n is ok
                }
                else if (e.KeyChar == '\b')
                {
                    // Backspace key is OK
                }
                else if (e.KeyChar == '#' &&
                        Text.StartsWith("16"))
                {
                    // VB hex numbers are ok. eg 16#ff, 0xff or 16#FF....
                }
                else if (Text.StartsWith("16#") &&
                        keyInput.IndexOfAny(new char[] {'A', 'a', 'B', 'b', 'C', 'c', 'D', 'd', 'E', 'e', 'F', 'f'}) > -1)
                {
                    // characters a..f of hex numbers are ok. eg 16#ff, 0xff or 16#FF....
                }
                else
                {
                    // don't accept text values
                    e.Handled = true;
                }
        }
    }
}
