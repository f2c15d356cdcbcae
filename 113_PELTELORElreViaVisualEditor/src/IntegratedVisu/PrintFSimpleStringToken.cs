/*
 * Holds a fixed piece of format text and returns it unchanged for any argument; a null text is
 * rejected when the token is built.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
	/// <summary>
	/// Represents the simplest format string token
	/// </summary>
	internal class PrintFSimpleStringToken : PrintFNoArgumentFormatStringTokenBase
	{

		string _stText;
		public PrintFSimpleStringToken(string stText)
		{
			if (stText == null)
			{
				throw new ArgumentNullException("stText");
			}
			_stText = stText;
		}

		public override string GetReplacedText(object arg)
		{
			return _stText;
		}
	}
}
