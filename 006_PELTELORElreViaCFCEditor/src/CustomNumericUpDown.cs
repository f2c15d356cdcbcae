/*
 * NumericUpDown that shows a unit after its number: when AdditionalUnit is non-empty, the edit
 * text becomes the value, a space and the unit (100 with "%" shows "100 %"); otherwise the base
 * formatting is used.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CFCEditor
{
	public class CustomNumericUpDown
		:
			NumericUpDown
	{
		public CustomNumericUpDown()
		{}

		public CustomNumericUpDown(string additionUnit)
		{
			AdditionalUnit = additionUnit;
		}

		protected override void UpdateEditText()
		{
			if (!string.IsNullOrEmpty(AdditionalUnit))
			{
				Text = Value + " " + AdditionalUnit;
			}
			else
			{
				base.UpdateEditText();
			}
		}

		public string AdditionalUnit { get; set; }
	}
}
