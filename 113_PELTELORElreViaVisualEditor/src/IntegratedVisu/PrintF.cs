namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Replacement of C-Function Printf
	/// </summary>
	public class PrintFImplementation
	{
		/// <summary>
		/// tokenized format string
		/// </summary>
		private IEnumerable<IPrintFFormatStringToken> _tokens;

		/// <summary>
		/// Initialize a PrintF class instance for the given format string
		/// </summary>
		/// <param name="stFormatString"></param>
		public PrintFImplementation(string stFormatString)
		{
			if (stFormatString == null)
			{
				throw new ArgumentNullException("stFormatString");
			}
			PrintFParser parser = new PrintFParser(stFormatString);
			// Tokenizing happens once, so Printf can be called many times with the same format.
			_tokens = parser.GetTokens();
		}

		/// <summary>
		/// Printf function like the C-Equivalent
		/// </summary>
		/// <param name="args">formatstring arguments</param>
		/// <returns>formatted string</returns>
		public string Printf(params object[] args)
		{
			StringBuilder sb = new StringBuilder();
			int nCurrentArg = 0;	// position of argument in argument array of param 'args'

			foreach (IPrintFFormatStringToken token in _tokens)
			{
				object argToken = null;
				// With args null no argument is fetched and tokens get null, so null behaves
				// differently from an empty array, which throws.
				if (token.RequiresArgument && (args != null))
				{
					// The count check uses only the sequential counter, so an explicit index past
					// the end throws IndexOutOfRangeException instead.
					if (nCurrentArg >= args.Length)
					{
						// convert it to IEC Exception when we invoke Printf()
						throw new ArgumentException("Too less arguments passed for Printf", "args");
					}

					// handle in case an explicit argument index is specified in the format string,
					// e.g. "%3$X". In this case the argument value of the format string can not only
					// be used case sensitive left-to-right
					int iPositionToUse;
					// Explicit indices do not advance the sequential counter, so "%2$d %d" uses
					// args[1] and then args[0].
					if (token.ExplicitArgumentIndex < 0)
					{
						iPositionToUse = nCurrentArg;
						nCurrentArg++;
					}
					else
					{
						iPositionToUse = token.ExplicitArgumentIndex;
					}
					
					argToken = args[iPositionToUse];
				}
				sb.Append(token.GetReplacedText(argToken));
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// The parser tokenizes a Printf format strings into tokens that represent the needed action.
	/// </summary>
	internal class PrintFParser
	{
		/// <summary>
		/// format string
		/// </summary>
		private string _stFormatString;

		/// <summary>
		/// Initializes a new instance of PrintParser for given format string.
		/// </summary>
		/// <param name="stFormatString"></param>
		public PrintFParser(string stFormatString)
		{
			if (stFormatString == null) throw new ArgumentNullException("stFormatString");
			_stFormatString = stFormatString;
		}

		/// <summary>
		/// Tokenize format string into sequence of replacement instructions.
		/// </summary>
		/// <returns>Enumerator for implenentators of IPrintFFormatStringToken that represent
		/// the needed steps to generate the result of PrintF.</returns>
		public IEnumerable<IPrintFFormatStringToken> GetTokens()
		{
			List<IPrintFFormatStringToken> tokens = new List<IPrintFFormatStringToken>();

			int iFormatStringLength = _stFormatString.Length;

			// regular expression for finding a format specifier within a string
			// i.e "%-+12.4f"
			Regex regexFormatSpecifier = new Regex("\\%" +	// specifier intro character
								@"(\d*\$)?" +				// argument index
								@"([\'\#\-\+ ]*)" +			// flags
								@"(\d*)" +					// field length
								@"(?:\.(\d+))?" +			// precision
								@"([hl])?" +				// short/long indicator
								@"([dioxXucsfeEgG%])");		// format specifier

			// start tokenizing with first match
			Match match = regexFormatSpecifier.Match(_stFormatString);
			
			int iStartConstStrPartPos = 0;
			int iEndConstStrPartPos = 0;

			while (match.Success)
			{
				// find the end of last argumentless part
				iEndConstStrPartPos = match.Index + match.Length;

				// check if there was any constant string part before format specifier
				if (match.Index > iStartConstStrPartPos)
				{
					tokens.Add(new PrintFSimpleStringToken(_stFormatString.Substring(iStartConstStrPartPos, match.Index - iStartConstStrPartPos)));
				}
				// The next literal starts after this specifier, also when no literal preceded it.
				iStartConstStrPartPos = match.Index + match.Length;

				// analyze format specifier
				tokens.Add(AnalyzeFormatSpecifier(match));

				// continue with next highlighted
				match = match.NextMatch();
			}

			// add last argumentless part if existing
			if (iEndConstStrPartPos < iFormatStringLength)
			{
				// Text after the final specifier, or the whole string when there are no
				// specifiers.
				tokens.Add(new PrintFSimpleStringToken(_stFormatString.Substring(iEndConstStrPartPos)));
			}

			return tokens;
		}

		/// <summary>
		/// Analyze the format specifier of 'formatSpecifierMatch' and return the appropriate token object.
		/// </summary>
		/// <param name="formatSpecifierMatch">match of regular expression</param>
		/// <returns>IPrintFFormatStringToken-Implementation</returns>
		private IPrintFFormatStringToken AnalyzeFormatSpecifier(Match formatSpecifierMatch)
		{
			// Check for argument index
			// Note: Is not ignored for simple string tokens although this is not in C-Printf 
			// but because we want to throw an exception for an invalid index
			int iArgumentIndex = AnalyzeArgumentIndex(formatSpecifierMatch.Groups[1]);

			// flags
			PrintFFlags flags = AnalyzeFlags(formatSpecifierMatch.Groups[2]);

			// field length and padding
			int nFieldLength = AnalyzeFieldLengthAndPadding(formatSpecifierMatch.Groups[3], ref flags);

			// precision
			int nPrecision = AnalyzePrecision(formatSpecifierMatch.Groups[4]);

			// Check for modifiers. In C modifiers specify the length of an argument.
			// But because this information is not needed in .NET 'l' and 'h' are simply ignored.
			PrintFShortLongIndicator shortLongIndicator = AnalyzeShortLongIndicator(formatSpecifierMatch.Groups[5]);

			// analyze specifier
			char cFormatSpec = AnalyzeFormatSpecifier(formatSpecifierMatch.Groups[6]);
			
			// set default precision for formats that imply precision like 'f' or 'e'
			nPrecision = AdaptPrecisionToFormatSpec(nPrecision, cFormatSpec);

			// distinct format specifiers
			if (cFormatSpec == 's')
			{
				return new PrintFStringReplaceToken(nFieldLength, nPrecision, flags, iArgumentIndex);
			}
			else if (cFormatSpec == '%')
			{
				// "%%" produces a literal percent sign and consumes no argument.
				return new PrintFSimpleStringToken("%");
			}

			// format specifier that needs argument
			return new PrintFFormatReplaceToken(cFormatSpec, nFieldLength, nPrecision, flags, shortLongIndicator, iArgumentIndex);
		}

		private int AnalyzeArgumentIndex(Group gIndex)
		{
			if (gIndex != null && gIndex.Value.Length > 0)
			{
				// convert index to 0-based integer
				string stIdx = gIndex.Value.Substring(0, gIndex.Value.Length - 1);
				// Converts from 1-based to 0-based, e.g. "3$" gives 2. "0$" gives -1, which is the
				// same as having no explicit index.
				return Convert.ToInt32(stIdx) - 1;
			}
			else
			{
				return -1;
			}
		}

		private int AdaptPrecisionToFormatSpec(int iPrecision, char cFormatSpec)
		{
			if (iPrecision == int.MinValue &&
				cFormatSpec != 's' &&
				cFormatSpec != 'c' &&
				char.ToUpper(cFormatSpec) != 'X' &&
				cFormatSpec != 'o')
			{
				// add default precision = 6 like C does
				iPrecision = 6;
			}
			return iPrecision;
		}

		private char AnalyzeFormatSpecifier(Group gFormatSpec)
		{
			char cFormatSpec = '\0';
			if (gFormatSpec != null && gFormatSpec.Value.Length > 0)
			{
				cFormatSpec = gFormatSpec.Value[0];
			}
			return cFormatSpec;
		}

		private PrintFShortLongIndicator AnalyzeShortLongIndicator(Group gShortLong)
		{
			PrintFShortLongIndicator shortLongIndicator = PrintFShortLongIndicator.None;
			if (gShortLong != null && gShortLong.Value.Length > 0)
			{
				if (gShortLong.Value[0] == 'h') shortLongIndicator = PrintFShortLongIndicator.Short;
				else if (gShortLong.Value[0] == 'l') shortLongIndicator = PrintFShortLongIndicator.Long;
			}
			return shortLongIndicator;
		}

		private int AnalyzePrecision(Group gPrecision)
		{
			if (gPrecision != null && gPrecision.Value.Length > 0)
			{
				return Convert.ToInt32(gPrecision.Value);
			}
			// int.MinValue stands for "not specified" in both precision and field length.
			return int.MinValue;
		}

		private int AnalyzeFieldLengthAndPadding(Group gWidth, ref PrintFFlags flags)
		{
			int nFieldLength = int.MinValue;
			if (gWidth != null && gWidth.Length > 0)
			{
				nFieldLength = Convert.ToInt32(gWidth.Value);
				// A width of 0 counts as unspecified.
				if (nFieldLength == 0)
				{
					//"%6" and "%06" behave the same in .NET whereas in ANSI C "%06" is invalid.
					// To not let ".NET" throw an exception the minimum value is set in this case.
					nFieldLength = int.MinValue;
				}
				// A leading zero, as in "%06d", sets zero padding and leaves the width as 6.
				if (gWidth.Value[0] == '0')
				{
					// also remember zero-padding style
					flags |= PrintFFlags.ZeroPadding;
				}
			}

			// left aligned padding specified means that we don't use zero padding
			if ((flags & PrintFFlags.ZeroPadding) != 0 && (flags & PrintFFlags.Left2Right) != 0)
			{
				// '-' overrides '0', as in C, so left-aligned output is padded with spaces.
				flags &= ~PrintFFlags.ZeroPadding;
			}

			return nFieldLength;
		}

		private PrintFFlags AnalyzeFlags(Group gFlags)
		{
			if (gFlags == null || gFlags.Value.Length == 0)
			{
				return PrintFFlags.None;
			}

			PrintFFlags flags = PrintFFlags.None;
			string stFlags = gFlags.Value;

			if (stFlags.IndexOf('#') >= 0) flags |= PrintFFlags.Alternate;
			if (stFlags.IndexOf('-') >= 0) flags |= PrintFFlags.Left2Right;
			if (stFlags.IndexOf('+') >= 0) flags |= PrintFFlags.PositiveSign;
			if (stFlags.IndexOf(' ') >= 0) flags |= PrintFFlags.PositiveSpace;
			if (stFlags.IndexOf('\'') >= 0) flags |= PrintFFlags.GroupThousands;


			// '+' wins over ' ', as in C.
			if ((flags & (PrintFFlags.PositiveSign | PrintFFlags.PositiveSpace)) ==
				(PrintFFlags.PositiveSign | PrintFFlags.PositiveSpace))
			{
				// ' ' is ignored in the presence of '+'
				flags &= ~PrintFFlags.PositiveSpace;
			}

			return flags;
		}
	}

	/// <summary>
	/// simple base class for implementation of IPrintFFormatStringToken that don't need format-argument
	/// </summary>
	internal abstract class PrintFNoArgumentFormatStringTokenBase : IPrintFFormatStringToken
	{
		#region IPrintFFormatStringToken Member
		public abstract string GetReplacedText(object arg);
		public bool RequiresArgument { get { return false; } }
		/// <summary>
		/// -1 tells Printf that the token uses no explicit argument index.
		/// </summary>
		public int ExplicitArgumentIndex { get { return -1; } }
		#endregion
	}

	/// <summary>
	/// simple base class for implementation of IPrintFFormatStringToken that need format-argument
	/// </summary>
	internal abstract class PrintFArgumentFormatStringTokenBase: IPrintFFormatStringToken
	{
		public int _iExplicitIndex;
		public abstract string GetReplacedText(object arg);
		protected PrintFArgumentFormatStringTokenBase(int iExplicitIndex)
		{
			_iExplicitIndex = iExplicitIndex;
		}
		/// <summary>
		/// Each such token consumes one argument, taken either sequentially or from _iExplicitIndex
		/// when that index is 0 or greater.
		/// </summary>
		public bool RequiresArgument { get { return true; } }
		public int ExplicitArgumentIndex { get { return _iExplicitIndex; } }
	}
}
