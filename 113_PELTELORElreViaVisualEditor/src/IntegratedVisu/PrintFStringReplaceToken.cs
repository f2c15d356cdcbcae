/*
 * Replaces a string placeholder with the argument's text, cut to the precision and then padded to
 * the field width.
 */
namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
	/// <summary>
	/// Represents a replacement token for a string
	/// </summary>
	internal class PrintFStringReplaceToken : PrintFArgumentFormatStringTokenBase
	{
		int _iFieldLen;
		PrintFFlags _flags;
		int _iPrecision;


		public PrintFStringReplaceToken(int iFieldLen, int iPrecision, PrintFFlags flags, int iExplicitLen)
			: base(iExplicitLen)
		{
			_iFieldLen = iFieldLen;
			_flags = flags;
			_iPrecision = iPrecision;
		}

		public override string GetReplacedText(object arg)
		{
			if (arg == null)
			{
				// A null argument yields this marker, skipping precision and width entirely.
				return "<null>";
			}

			string stArgument = arg.ToString();
			// A negative precision means no limit; with precision 3, "abcdef" becomes "abc".
			if (_iPrecision >= 0 && _iPrecision < stArgument.Length)
			{
				stArgument = stArgument.Substring(0, _iPrecision);
			}

			if (_iFieldLen != int.MinValue)
			{
				// With width 5 and "ab", the left-to-right flag gives "ab   ", otherwise "   ab";
				// a width of int.MinValue means no padding at all.
				if ((_flags & PrintFFlags.Left2Right) != 0)
				{
					stArgument = stArgument.PadRight(_iFieldLen, PaddingChar);
				}
				else
				{
					stArgument = stArgument.PadLeft(_iFieldLen, PaddingChar);
				}
			}

			return stArgument;
		}
		private char PaddingChar
		{
			get
			{
				if ((_flags & PrintFFlags.ZeroPadding) != 0)
				{
					return '0';
				}
				else
				{
					return ' ';
				}
			}
		}
	}
}
