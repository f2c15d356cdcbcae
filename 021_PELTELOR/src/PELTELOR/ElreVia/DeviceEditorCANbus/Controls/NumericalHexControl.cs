/*
 * A NumericUpDown that keeps its own value, range and step in decimal fields, by default 0 to
 * uint.MaxValue. It shows the value as decimal text or, when Hexadecimal is set, as "16#" followed
 * by uppercase hex digits. Reading Value, pressing the char-13 key, leaving and losing focus all
 * parse the typed text back through ParseValue. Text that fails to parse as uint leaves the stored
 * value as it was. These members hide rather than override the NumericUpDown ones, so code typed
 * as NumericUpDown reads the base properties.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorCANbus;
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
	public class NumericalHexControl : NumericUpDown
	{
		private decimal _uiValue;
		private decimal _uiMinimum;
		private decimal _uiMaximum = uint.MaxValue;
		private decimal _uiIncrement = 1;

		/// <summary>
		/// Reset/ShouldSerialize pairs tell the designer the default and whether to write the
		/// property out.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetValue() { _uiValue = 0; }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeValue() { return _uiValue != 0; }
		[
		Description("Value of the NumericalHexControl"),
		Category("Data"),
		DefaultValue(0)
		]
		public decimal Value
		{
			get
			{
				// Parsing on every read means Value reflects typed text that has not been
				// committed yet.
				ParseValue();
				return _uiValue;
			}
			set
			{
				// Compares before clamping, then clamps. With Maximum 255, setting 300 stores 255,
				// refreshes the text and raises ValueChanged.
				if (_uiValue != value)
				{
					decimal newValue = value;

					if (newValue > _uiMaximum) { newValue = _uiMaximum; }
					if (newValue < _uiMinimum) { newValue = _uiMinimum; }

					_uiValue = newValue;
					UpdateEditText();
					// Make sure the change event is raised always if the user explicitly sets this property
					OnValueChanged(EventArgs.Empty);
				}
			}
		}

		private void ParseValue()
		{
			NumberStyles numberStyles = NumberStyles.Number;
			string input = base.Text;
			// Accepts either form. "16#FF" loses its prefix and parses as hex 255, while "255"
			// parses as a number.
			if (input.Contains("16#"))
			{
				input = input.Replace("16#","");
				numberStyles = NumberStyles.HexNumber;
			}

			uint parsedValue;
			if (uint.TryParse(input, numberStyles, null, out parsedValue))
			{
				// Clamps with the same limits as the Value setter but raises no event itself.
				if (parsedValue > _uiMaximum) { parsedValue = (uint)_uiMaximum; }
				if (parsedValue < _uiMinimum) { parsedValue = (uint)_uiMinimum; }
				_uiValue = parsedValue;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetMinimum() { _uiMinimum = 0; }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeMinimum() { return _uiMinimum != 0; }
		[
		Description("Minimum value"),
		Category("Behavior"),
		DefaultValue(0)
		]
		public decimal Minimum
		{
			get { return _uiMinimum; }
			set
			{
				if (_uiMinimum != value)
				{
					_uiMinimum = value;

					// Also update current value if out of limits
					if (_uiValue < _uiMinimum)
					{
						_uiValue = _uiMinimum;
						OnValueChanged(EventArgs.Empty);
					}

					UpdateEditText();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetMaximum() { _uiMaximum = uint.MaxValue; }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeMaximum() { return _uiMaximum != uint.MaxValue; }
		[
		Description("Maximum value"),
		Category("Behavior"),
		DefaultValue(uint.MaxValue)
		]
		public decimal Maximum
		{
			get { return _uiMaximum; }
			set
			{
				if (_uiMaximum != value)
				{
					_uiMaximum = value;

					// Lowers the current value to the new maximum and reports that change before
					// the text is refreshed.
					if (_uiValue > _uiMaximum)
					{
						_uiValue = _uiMaximum;
						OnValueChanged(EventArgs.Empty);
					}

					UpdateEditText();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetIncrement() { _uiIncrement = 1; }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeIncrement() { return _uiIncrement != 1; }
		[
		Description("Increment value"),
		Category("Behavior"),
		DefaultValue(1)
		]
		public decimal Increment
		{
			get { return _uiIncrement; }
			set { _uiIncrement = value; }
		}

		public override void DownButton()
		{
			if (!ReadOnly)
			{
				// With text "16#0A" and Increment 1, this parses 10, Value becomes 9 and the box
				// shows "16#9"; the Value setter stops at Minimum.
				ValidateEditText(); //editing fields must be parsed, so that Value is valid
				Value -= Increment;
			}
		}

		public override void UpButton()
		{
			if (!ReadOnly)
			{
				ValidateEditText();
				Value += Increment;
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string Text
		{
			get
			{
				if (Hexadecimal)
				{
					// Converts to uint and then long, so Convert.ToString(long, 16) produces
					// unsigned hex digits. The getter formats from the stored value, not from the
					// box, and the setter ignores assignments.
					return "16#" + Convert.ToString((long)(uint)_uiValue, 16).ToUpperInvariant();
				}
				else
				{
					return _uiValue.ToString();
				}
			}
			//don't allow changing the text, won't be updated
			set { }
		}

		protected override void UpdateEditText()
		{
			if (Hexadecimal)
			{
				// base.Text is the edit box, so this replaces whatever the user typed.
				base.Text = "16#" + Convert.ToString((long)(uint)_uiValue, 16).ToUpperInvariant();
			}
			else
			{
				base.Text = _uiValue.ToString();
			}
		}

		protected override void ValidateEditText()
		{
			ParseValue();
			// Raises ValueChanged on every call, even when parsing changed nothing or failed.
			OnValueChanged(EventArgs.Empty);
		}

		protected override void OnTextBoxKeyPress(object source, KeyPressEventArgs e)
		{
			TextBox tb = source as TextBox;
			// The first '#' skips the base key filter so "16#" can be typed; any later '#' goes
			// through the base filter.
			if (e.KeyChar == '#' && !tb.Text.Contains("#"))
				return; //let the first '#' character pass unfiltered
			else
			{
				if (e.KeyChar == (char)13)
				{
					ValidateEditText();
				}
				if (e.KeyChar == (char)27) //escape
				{
					// Key char 27 puts the box back to the stored value, discarding the typed
					// text.
					UpdateEditText();
				}
				base.OnTextBoxKeyPress(source, e);
			}
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			// Leaving and losing focus each commit the typed text, so one focus change can raise
			// ValueChanged twice.
			ValidateEditText();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			ValidateEditText();
			base.OnLostFocus(e);
		}
	}
}
