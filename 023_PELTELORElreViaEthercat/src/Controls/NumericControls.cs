/*
 * Provides two NumericUpDown variants. NumericUpDownWarning shows an error icon next to itself
 * whenever the typed text lies outside Minimum..Maximum. NumericalHexControl keeps its own value,
 * limits and step in private fields and clamps every value into the limits. It shows the value
 * either as decimal or as "16#" followed by uppercase hex digits. Typed text reaches the stored
 * value through ParseValue whenever the text is validated: on Enter, on leaving the control, on
 * losing focus, before each up or down step, and whenever Value is read. Escape rewrites the text
 * from the stored value.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat.Controls
{
	class NumericUpDownWarning : NumericUpDown
	{
		/// <summary>
		/// Runs on every edit of the inner text box. Text that fails to parse leaves value at 0, so
		/// it is flagged only when 0 is outside the limits; for example, with Minimum 1 the text
		/// "abc" gives 0 &lt; 1 and shows the error.
		/// </summary>
		protected override void OnTextBoxTextChanged(object source, EventArgs e)
		{
			decimal value;
			decimal.TryParse(this.Text, out value);
			if ((value > this.Maximum) || (value < this.Minimum))
			{
				provider.SetError(this, Strings.ValueOutsideLimits);
			}
			else
			{
				provider.SetError(this, null);
			}
			base.OnTextBoxTextChanged(source, e);
		}
		/// <summary>
		/// Each control owns its own provider, so errors of one control never clear another's.
		/// </summary>
		ErrorProvider provider = new ErrorProvider();
	}

	/// <summary>
	/// Value, Minimum, Maximum and Increment are declared without override, so they hide the
	/// NumericUpDown members; code that holds the control as a plain NumericUpDown reads the base
	/// values instead.
	/// </summary>
	public class NumericalHexControl : NumericUpDown
	{
		private decimal _uiValue;
		private decimal _uiMinimum;

		/// <summary>
		/// Each Reset/ShouldSerialize pair lets the designer restore the default and store the
		/// property only when it differs from that default.
		/// </summary>
		public void ResetValue()
		{
			_uiValue = 0;
		}

		public bool ShouldSerializeValue()
		{
			return _uiValue != 0;
		}

		/// <summary>
		/// The getter parses the edit text first, so it returns what the user has typed even before
		/// the text is validated.
		/// </summary>
		public decimal Value
		{
			get
			{
				// Ensure that _uiValue is up to date...
				ParseValue();

				return _uiValue;
			}

			set
			{
				// Assigning the stored value again does nothing. Otherwise the value is clamped;
				// for example, with Maximum 255, assigning 300 stores 255, redraws the text and
				// raises ValueChanged.
				if (_uiValue != value)
				{
					decimal _uiNewValue = value;
					if (_uiNewValue > _uiMaximum)
					{
						_uiNewValue = _uiMaximum;
					}
					if (_uiNewValue < _uiMinimum)
					{
						_uiNewValue = _uiMinimum;
					}

					_uiValue = _uiNewValue;

					UpdateEditText();

					OnValueChanged(EventArgs.Empty);
				}
			}
		}

		void ParseValue()
		{
			System.Globalization.NumberStyles style = System.Globalization.NumberStyles.Number;
			// base.Text is read because the overridden Text getter returns the stored value, not
			// the typed text.
			string text = base.Text;
			// "16#FF" becomes "FF" and parses as hex to 255.
			if (text.Contains("16#"))
			{
				text = text.Replace("16#","");
				style = System.Globalization.NumberStyles.HexNumber;
			}
			
			UInt32 _parseValue;
			// Text that is not an unsigned 32-bit number (negative, fractional or empty) leaves
			// _uiValue unchanged.
			if(UInt32.TryParse(text, style, null, out _parseValue))
			{
				if (_parseValue > _uiMaximum)
				{
					_parseValue = (uint)_uiMaximum;
				}
				if (_parseValue < _uiMinimum)
				{
					_parseValue = (uint)_uiMinimum;
				}

				_uiValue = _parseValue;
			}
		}

		public void ResetMinimum()
		{
			_uiMinimum = 0;
		}

		public bool ShouldSerializeMinimum()
		{
			return _uiMinimum != 0;
		}
		
		public decimal Minimum
		{
			get
			{
				return _uiMinimum;
			}

			set
			{
				// Raising the minimum above the current value pulls the value up and raises
				// ValueChanged; the text is redrawn in either case.
				if (_uiMinimum != value)
				{
					_uiMinimum = value;

					if (_uiValue < _uiMinimum)
					{
						_uiValue = _uiMinimum;
						OnValueChanged(EventArgs.Empty);
					}

					UpdateEditText();
				}
			}
		}

		public void ResetMaximum()
		{
			// The default maximum is the largest UInt32, the same range that ParseValue accepts.
			_uiMaximum = 0xffffffff;
		}

		public bool ShouldSerializeMaximum()
		{
			return _uiMaximum != 0xffffffff;
		}
		
		public decimal Maximum
		{
			get
			{
				return _uiMaximum;
			}

			set
			{
				if (_uiMaximum != value)
				{
					_uiMaximum = value;

					if (_uiValue > _uiMaximum)
					{
						_uiValue = _uiMaximum;
						OnValueChanged(EventArgs.Empty);
					}

					UpdateEditText();
				}
			}
		}

		public void ResetIncrement()
		{
			_uiIncrement = 1;
		}

		public bool ShouldSerializeIncrement()
		{
			return _uiIncrement != 1;
		}
		
		public decimal Increment
		{
			get
			{
				return _uiIncrement;
			}

			set
			{
				// Any step is accepted here, including zero or negative ones.
				_uiIncrement = value;
			}
		}

		public override void DownButton()
		{
			// Typed text is committed first so the step starts from what is shown; for example,
			// "16#0A" with increment 1 becomes 11 and is shown as "16#B".
			ValidateEditText();
			Value -= Increment;
			base.DownButton();
		}

		public override void UpButton()
		{
			ValidateEditText();
			Value += Increment;
			base.UpButton();
		}

		public override string Text
		{
			get
			{
				if (Hexadecimal)
				{
					// Converting through uint to long makes Convert.ToString produce plain
					// unsigned hex digits, e.g. 255 becomes "16#FF".
					return "16#" + Convert.ToString((long)(uint)_uiValue, 16).ToUpperInvariant();
				}
				else
				{
					return _uiValue.ToString();
				}
			}
			set
			{
				// Ignore settting it, I just want the numeric updown control to
				// display this text; in case the user aborts the change...
			}
		}

		protected override void UpdateEditText()
		{
			if (Hexadecimal)
			{
				// Writes straight into the inner box, because the Text setter above discards
				// assignments.
				base.Text = "16#" + Convert.ToString((long)(uint)_uiValue, 16).ToUpperInvariant();
			}
			else
			{
				base.Text = _uiValue.ToString();
			}
			base.UpdateEditText();
		}

		protected override void ValidateEditText()
		{
			// Ensure that _uiValue is up to date...
			ParseValue();

			// This will update the Text property above...
			base.ValidateEditText();
			// Raised on every validation, even when the value did not change.
			OnValueChanged(EventArgs.Empty);
		}

		protected override void OnTextBoxKeyPress(object source, KeyPressEventArgs e)
		{
			TextBox _textBox = source as TextBox;
			// accept the first "#" character without further checks
			if (e.KeyChar == '#' && !_textBox.Text.Contains("#"))
				return;

			if (e.KeyChar == '\r')
			{
				ValidateEditText();
			}

			if (e.KeyChar == (char)27)
			{
				// Character 27 is Escape; redrawing from the stored value discards the typing.
				UpdateEditText();
			}

			base.OnTextBoxKeyPress(source, e);
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			ValidateEditText();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			ValidateEditText();
			base.OnLostFocus(e);
		}

		/// <summary>
		/// Both start at their Reset defaults, so a new control serializes neither property.
		/// </summary>
		decimal _uiMaximum = 0xffffffff;
		decimal _uiIncrement = 1;
	}
}
