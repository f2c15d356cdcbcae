/*
 * TextBox that filters key presses in its KeyDown handler, letting through only digits, editing
 * and navigation keys, and a minus key when negative values are allowed.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
	using System.Windows.Forms;

	public class IntegerTextBox: TextBox
  {
    bool _bAllowNegativeValues;

    public IntegerTextBox() {
      KeyDown += new KeyEventHandler(OnKeyDown);
    }

    public bool AllowNegativeValues {
      get {
        return(_bAllowNegativeValues);
      }
      set {
        _bAllowNegativeValues = value;
      }
    }

    void OnKeyDown(object sender, KeyEventArgs e) {
			bool areDigits = 
				Keys.Back==e.KeyCode 
				|| Keys.Left==e.KeyCode
				|| Keys.Right==e.KeyCode
				|| Keys.Home==e.KeyCode
				|| Keys.End==e.KeyCode 
				|| Keys.Delete==e.KeyCode;
			if (!areDigits) {
				// Top-row digit keys have KeyValue 48 to 57, the codes of '0' to '9'.
				areDigits = ('0' <= e.KeyValue) && (e.KeyValue <= '9');
			}
			if (!areDigits) {
				// Values 96 to 105 are the numeric keypad digits 0 to 9.
				areDigits = (96 <= e.KeyValue) && (e.KeyValue <= 105);  // numpad keys
			}
			if (!areDigits && _bAllowNegativeValues) {
				areDigits = (Keys.OemMinus == e.KeyCode || Keys.Subtract == e.KeyCode);
			}

      // Setting both flags keeps a rejected key from reaching the text.
      if (!areDigits) {
			  e.SuppressKeyPress = true;
        e.Handled = true;
      }
    }
	}
}
