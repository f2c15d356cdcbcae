using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.Trend.Advanced
{
	/// <summary>
	/// Represents a Windows combo box control which allows only Integer input.
	/// </summary>
	public class EditableIntegerComboBox : ComboBox
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EditableIntegerComboBox"/> class.
		/// </summary>
		public EditableIntegerComboBox()
		{
			KeyDown += OnKeyDown;
		}

		/// <summary>
		/// Called by instance when the key is depressed.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The key event arguments.</param>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// Back, Left, Right, Home, End and Delete stay allowed so the text can still be
			// edited; "supress" here means the key is allowed to pass.
			bool supress = !(Keys.Back != e.KeyCode && Keys.Left != e.KeyCode && Keys.Right != e.KeyCode && 
				Keys.Home != e.KeyCode && Keys.End != e.KeyCode)
				|| Keys.Delete == e.KeyCode; // delete also allowed
			if (!supress)
				supress = 48 <= e.KeyValue && e.KeyValue <= 57; // keys 0 to 9
			if (!supress)
				supress = 96 <= e.KeyValue && e.KeyValue <= 105; // numpad 0 to 9
			if (!supress)
			{
				// Setting SuppressKeyPress keeps the character out of the edit box; everything
				// else, including the minus sign, is blocked.
				e.SuppressKeyPress = true;
				e.Handled = true;
			}
		}
	}
}
