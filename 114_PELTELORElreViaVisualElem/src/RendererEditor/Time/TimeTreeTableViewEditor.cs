/*
 * Edits a time cell as free text in unit notation. BeginEdit fills a TextBox with the formatted
 * value. AcceptEdit parses the text back into digit-and-unit pieces, turns each into a TimePart,
 * and returns their summed long in the editor's resolution.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Time
{
	public class TimeTreeTableViewEditor : IPropertyViewEditor
	{
		private TimeFormatter _timeFormatter;
		private bool _bMicroseconds;
		public TimeTreeTableViewEditor(bool bMicroseconds)
		{
			_timeFormatter = new TimeFormatter(bMicroseconds);
			_bMicroseconds = bMicroseconds;
		}
		public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			// An unboxing cast, so the node value must be a boxed long. A null or other type
			// throws here.
			long liValue = (long)nodeDescription.Value;
			TextBox textBox = new TextBox();
			textBox.BorderStyle = BorderStyle.FixedSingle;
			textBox.Bounds = nodeDescription.Bounds;
			textBox.Font = nodeDescription.Font;
			textBox.ForeColor = nodeDescription.ForeColor;
			textBox.ScrollBars = ScrollBars.Both;
			// The whole formatted text is selected, so typing replaces it outright.
			textBox.Text = _timeFormatter.GetTimeString(liValue);
			textBox.SelectAll();
			return textBox;
		}
		public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
		{
			string stText = control.Text;
			char[] acText = stText.ToCharArray();
			int iPos = 0;
			int iNumber = 0;
			string stUnit = string.Empty;
			bool bDelimiter = false;
			List<TimePart> visualElemMemberFormatChangers = new List<TimePart>();
			// Digits build up a number and other characters build up a unit. When a digit follows
			// unit characters, the previous pair is closed.
			while(iPos < acText.Length)
			{
				if(Char.IsDigit(acText[iPos]))
				{
					if(bDelimiter)
					{
						visualElemMemberFormatChangers.Add(new TimePart(iNumber, stUnit, _bMicroseconds));
						iNumber = 0;
						stUnit = string.Empty;
					}
					bDelimiter = false;
					iNumber *= 10;
					iNumber += int.Parse(string.Concat(string.Empty, acText[iPos]));
				}
				else
				{
					bDelimiter = true;
					stUnit += acText[iPos];
				}
				++iPos;
			}
			// The final pair is always added. Empty text gives one TimePart(0, ""), which has
			// factor 0, so the result is 0.
			visualElemMemberFormatChangers.Add(new TimePart(iNumber, stUnit, _bMicroseconds));
			// "1h30m" yields (1, "h") and (30, "m"), giving 3,600,000 + 1,800,000 = 5,400,000 ms.
			// Unknown units such as " h" contribute 0.
			long lTime = 0;
			foreach(TimePart input in visualElemMemberFormatChangers)
			{
				lTime += input.Time;
			}
			return lTime;
		}
		public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			return false;
		}
	}
}
