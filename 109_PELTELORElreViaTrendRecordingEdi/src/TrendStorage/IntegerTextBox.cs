using System.Windows.Forms;

namespace PELTELOR.ElreVia.TrendRecordingEditors.TrendStorage
{
	/// <summary>
	/// A TextBox accepting numbers only. ctl-C, ctrl-X, ctl-V are not considered in OnKeyDown
	/// </summary>
	public class IntegerTextBox : TextBox
	{
		/// <summary>
		/// ctor
		/// </summary>
		public IntegerTextBox()
		{
			this.KeyDown += new KeyEventHandler(OnKeyDown);
		}

		/// <summary>
		/// suppress input of any key except 0-9, del, backspace, end, home, cursor left/right
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnKeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl shortcuts are not checked here, so pasting can still insert non-digit text.
			bool keyIsAllowed = (Keys.Back == e.KeyCode
				|| Keys.Left == e.KeyCode		// cursor left
				|| Keys.Right == e.KeyCode		// cursor right
				|| Keys.Home == e.KeyCode
				|| Keys.End == e.KeyCode
				|| Keys.Delete == e.KeyCode);
			// The values 0x30 to 0x39 are the key codes for the top-row digits; KeyValue does not
			// tell shifted keys apart, so Shift plus a digit key also passes.
			if (false == keyIsAllowed) keyIsAllowed = (0x30 <= e.KeyValue && e.KeyValue <= 0x39);	// 0-9
			if (false == keyIsAllowed) keyIsAllowed = (0x60 <= e.KeyValue && e.KeyValue <= 0x69);	// numpad 0-9
			// Setting SuppressKeyPress as well as Handled is what stops the character from
			// reaching the text box.
			if (false == keyIsAllowed)
			{
				// discard key
				e.SuppressKeyPress = true;
				e.Handled = true;
			}
		}
	}
}
