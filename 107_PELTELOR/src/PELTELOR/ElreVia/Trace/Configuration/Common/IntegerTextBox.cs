using System.Windows.Forms;

namespace PELTELOR.ElreVia.Trace.Configuration.Common
{
    /// <summary>
    /// Textbox class that only allows to edit integer values
    /// </summary>
    public class IntegerTextBox : TextBox
    {
        /// <summary>
        /// Defaults to false, so minus keys are rejected until enabled.
        /// </summary>
        private bool _bAllowNegativeValues;

        /// <summary>
        /// Constructor
        /// </summary>
        public IntegerTextBox()
        {
            this.KeyDown += new KeyEventHandler(OnKeyDown);
        }

        /// <summary>
        /// True if negative values are allowed in the field, else false
        /// </summary>
        public bool AllowNegativeValues
        {
            get { return _bAllowNegativeValues; }
            set { _bAllowNegativeValues = value; }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Key values 48–57 are the top-row digits and 96–105 the numeric keypad digits.
            // Navigation and deletion keys are allowed so existing text stays editable.
            bool isNumericCharacter =
                Keys.Back == e.KeyCode ||
                Keys.Left == e.KeyCode ||
                Keys.Right == e.KeyCode ||
                Keys.Home == e.KeyCode ||
                Keys.End == e.KeyCode ||
                Keys.Delete == e.KeyCode ||
                (48 <= e.KeyValue && 57 >= e.KeyValue) || // numerics
                (96 <= e.KeyValue && 105 >= e.KeyValue) || // numerics
                (_bAllowNegativeValues && (Keys.OemMinus == e.KeyCode || Keys.Subtract == e.KeyCode)); // '-'

            if (false == isNumericCharacter) // accept only numeric input
            {
                // SuppressKeyPress keeps the character from being inserted. Handled alone would
                // not stop it.
                e.SuppressKeyPress = true;
                e.Handled = true;
            }
        }
    }
}
