/*
 * Colors, indents and navigates declaration text in the editor control by scanning single lines
 * with MDeclScanner. MarkTokens turns each line into categorized tokens for the handler and
 * carries the scanner state from one line to the next. A static list of BracketPair entries drives
 * AutoIndent, SearchForOpenBracket and GetIndentForLine, while FindMatchingBracket pairs SEC with
 * END_SEC by counting nesting. AutoIndent sets the shared m_bAddedDefs flag when it inserts
 * mandatory definitions. While the flag is set, GetIndentForLine returns zero, and the next
 * AfterUserInput clears it after removing one character and moving the caret.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compare;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.PlugInExtension;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;
using PELTELOR.ElreVia.Core.Document ;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Composer
{
	internal class TokenMarker : ITokenMarker
	{

        /// <summary>
        /// Category codes passed to ITokenHandler.HandleToken. GetTokenType maps scanner token
        /// kinds onto them, and anything it does not recognize becomes ERROR.
        /// </summary>
        public const byte BOOLEAN = 10;
        public const byte DATE = 11;
        public const byte DATE_AND_TIME = 12;
        public const byte DURATION = 13;
        public const byte TIME_OF_DAY = 14;
        public const byte DOUBLE_BYTE_STRING = 15;
        public const byte SINGLE_BYTE_STRING = 16;
        public const byte INTEGER = 17;
        public const byte REAL = 18;
        public const byte COMMENT = 19;
        public const byte PRAGMA = 20;
        public const byte DIRECT_VARIABLE = 21;
        public const byte ERROR = 100;
        public const byte IDENTIFIER = 22;
        public const byte OPERATOR = 23;
        public const byte KEYWORD = 24;

		/// <summary>
		/// Set by AutoIndent when it inserted definition text, read by GetIndentForLine, and
		/// cleared by AfterUserInput.
		/// </summary>
		public bool m_bAddedDefs = false;
		public static readonly string ST_SEC = "SEC";
		public static readonly string ST_ENDSEC = "END_SEC";
		public static readonly string ST_MODULE = "MODULE";
		public static readonly string ST_IMPORTS = "IMPORTS";
		public static readonly string ST_IMPLEMENTED = "IMPLEMENTED_BY";
		/// <summary>
		/// Shared by all instances and filled once by the static constructor. The MODULE and
		/// IMPLEMENTED_BY pairs use the same id for start and end, so nesting counts ignore them
		/// and GetIndentForLine only uppercases their keyword.
		/// </summary>
		public static IList<BracketPair> s_BracketPairs = new List<BracketPair>();

		public static IList<BracketPair>BracketPairs
		{
			get
			{
				return s_BracketPairs;
			}
		}
		static TokenMarker()
		{
			IList<BracketPair> lBrackets = s_BracketPairs;
			lBrackets.Add(new BracketPair((EMTokenType)MToken.KeySEC, (EMTokenType)MToken.KeyEndSEC, ST_SEC, ST_ENDSEC));
			lBrackets.Add(new BracketPair((EMTokenType)MToken.KeyMODULE, (EMTokenType)MToken.KeyMODULE, ST_MODULE, ST_MODULE));
			lBrackets.Add(new BracketPair((EMTokenType)MToken.KeyIMPLEMENTED, (EMTokenType)MToken.KeyIMPLEMENTED, ST_IMPLEMENTED, ST_IMPLEMENTED));
		}

		#region ITokenMarker Members

		public object MarkTokens(object prevContext, object currentContext,
			ITokenHandler tokenHandler, int nLine, string stLine, Graphics graphics, out bool bNextLineRequested)
		{


			// The previous line's end state seeds the scanner, and a fresh state is used when
			// there is none.
			MDeclScanner.SingleState state = (MDeclScanner.SingleState)((prevContext != null) ?
				prevContext : new MDeclScanner.SingleState());

			MDeclScanner scanner = MDeclScanner.CreateSingleLineScanner(state, stLine);

			// WSAdaptor splits whitespace runs into one-character tokens before they are
			// categorized.
			foreach (IMToken t in new WSAdaptor(scanner, stLine))
			{
				byte nType = GetTokenType(t);
				tokenHandler.HandleToken(
					nType, t.Pos.Column, t.Pos.Length, graphics, null);
			}
			// A zero-length END token placed at the line length closes the line for the handler.
			tokenHandler.HandleToken(Token.END, stLine.Length, 0, graphics, null);

			MDeclScanner.SingleState curState = (MDeclScanner.SingleState)((currentContext != null) ?
				currentContext : new MDeclScanner.SingleState());
			// If the end state now differs from the state stored for this line earlier, the
			// following line's marking is stale and is requested again.
			bNextLineRequested = !scanner.GetState().Equals(curState);

			return scanner.GetState();
		}

		/// <summary>
		/// Integer literals are told apart by the IMTokenIntLit interface, and other literals by
		/// their TypeClass. Unknown token kinds and unmapped literal classes fall back to ERROR.
		/// </summary>
		public static byte GetTokenType(IMToken t)
		{
			switch (t.TokenType)
			{
				case (EMTokenType)MToken.KeyMODULE:
				case (EMTokenType)MToken.KeyIMPORTS:
				case (EMTokenType)MToken.KeySEC:
				case (EMTokenType)MToken.KeyEndSEC:
				case (EMTokenType)MToken.KeyIMPLEMENTED:
					return KEYWORD;
				case (EMTokenType)MDeclTokenType.AssignOp:
				case (EMTokenType)MDeclTokenType.Colon:
					return OPERATOR;
				case (EMTokenType)MDeclTokenType.Id:
					return IDENTIFIER;
				// EOF and whitespace map to the handler's own Token codes rather than to the
				// constants above.
				case (EMTokenType)MDeclTokenType.EOF:
					return Token.END;
				case (EMTokenType)MDeclTokenType.WhiteSpace:
					return Token.WHITESPACE;
				case (EMTokenType)MDeclTokenType.LineComment:
				case (EMTokenType)MDeclTokenType.BlockComment:
					return COMMENT;
				case (EMTokenType)MDeclTokenType.UnexpectedChar:
					return ERROR;
				case (EMTokenType)MDeclTokenType.Lit:
					{
						if (t is IMTokenIntLit)
						{
							return INTEGER;
						}
						IMTokenLit lit = (IMTokenLit)t;
						return GetTokenTypeFromNonIntClass(lit.Class);
					}
				default:
					return ERROR;
			}
		}

		/// <summary>
		/// Several classes share a category: Time and LTime both give DURATION, and Real, LReal and
		/// Arbitrary all give REAL.
		/// </summary>
		private static byte GetTokenTypeFromNonIntClass(TypeClass tc)
		{
			switch (tc)
			{
				case TypeClass.Bool:
					{
						return BOOLEAN;
					}
				case TypeClass.Date:
					{
						return DATE;
					}
				case TypeClass.DateAndTime:
					{
						return DATE_AND_TIME;
					}
				case TypeClass.Time:
				case TypeClass.LTime:
					{
						return DURATION;
					}
				case TypeClass.TimeOfDay:
					{
						return TIME_OF_DAY;
					}
				case TypeClass.Real:
				case TypeClass.LReal:
				case TypeClass.Arbitrary:
					{
						return REAL;
					}
				case TypeClass.String:
					{
						return SINGLE_BYTE_STRING;
					}
				case TypeClass.WString:
					{
						return DOUBLE_BYTE_STRING;
					}
				default:
					{
						return ERROR;
					}
			}

		}

		public bool AfterKeyDown(SynEdControl syned, KeyEventArgs e)
		{
			if (syned.IntelliSense != null)
			{
				syned.CloseIntelliSense(true);
			}
			return false;
		}

		/// <summary>
		/// Offers IntelliSense items for the token just before the caret. The list opens only when
		/// items exist, no list is already open, and the typed character is neither a newline nor
		/// '|'.
		/// </summary>
		public bool AfterUserInput(SynEdControl control, char ch)
		{
			int nLine = -1;
			Token t = FindPreCaretToken(control, control.CaretPosition, out nLine);
			string stTok = null;
			if (t != null && nLine != -1)
			{
				stTok = DeclISH.GetTokenText(control, t, nLine);
			}
			else
			{
				stTok = null;
			}
			bool bIsDot = t != null ? t.Length > 2 : false;
			IntelliSenseItem[] items = DeclISH.GetItemsForToken(control, stTok, bIsDot);
			if (items.Length > 0 && control.IntelliSense == null && ch != '\n' && ch != '|')
			{
				control.OpenIntelliSense(control.CaretPosition, items);
				control.IntelliSense.SetSelection(stTok, false);
			}
            // After AutoIndent inserted definitions, one character before the caret is removed and
            // the caret moves to the end of the next line. Resetting the flag first keeps this
            // from happening again on later input.
            if (m_bAddedDefs )
            {
                m_bAddedDefs = false;
                control.Buffer.Remove(control.CaretPosition - 1, 1);
                control.GotoNextLine(false);
                control.GotoEndOfLine(false);
            }
			
			return false;
		}

		/// <summary>
		/// Returns the text to insert after a line that opens an unclosed pair: the closing
		/// keyword, indented to the fold level. When the caret lies in a known section, that
		/// keyword is preceded by one tab-indented "name := " line per mandatory definition and one
		/// SEC/END_SEC block per mandatory subsection. An empty string means nothing is inserted.
		/// </summary>
		public string AutoIndent(SynEdControl control, int nLine)
		{
			int nLevel = 0;
			BracketPair BPair = null;
			IMToken StartToken = null;
			SearchForOpenBracket(control, nLine, out nLevel, out BPair, out StartToken);
			// A level above zero means more openings than closings were counted from this line
			// downward. For example, "SEC A" with no END_SEC below gives level 1 and inserts text,
			// while a matching END_SEC gives level 0 and inserts nothing.
			if (BPair != null && StartToken != null && nLevel > 0)
			{
				int nFold = control.Buffer.FoldHandler.GetFoldLevel(control.Buffer, nLine);
				string stSpaces = new string(' ', nFold);
				// The fold-level spaces are converted to tabs at the editor's tab size, so the
				// inserted lines use the same whitespace as the editor.
				stSpaces = TextUtilities.SpacesToTabs(stSpaces, control.Properties.TabSize);
				string stDefs = string.Empty;
				string stSec = null;
				if (DeclISH.FindSectionOfLine(control, control.CaretLine, out stSec))
				{
					IEnumerable<IEntrySpec> defs = DeclISH.GetMandDefsOfSec(stSec);
					foreach (IEntrySpec spec in defs)
					{
						if (spec is IDefSpec)
						{
							stDefs += stSpaces + '\t' + spec.Name + " := " + "\n";
						}
						else if (spec is ISecSpec)
						{
							stDefs += stSpaces + '\t' + ST_SEC + " " + spec.Name + "\n" + "\n" + stSpaces + '\t' + ST_ENDSEC +
								"\n";
						}
					}

				}
				// A non-empty definition block arms the cursor cleanup in AfterUserInput and the
				// zero indent in GetIndentForLine.
				m_bAddedDefs = stDefs != string.Empty;
				return stDefs + stSpaces + BPair.EndString;
			}
			return string.Empty;
		}

		/// <summary>
		/// Scans from nLine to the end of the buffer. For pairs with distinct ids, each opening
		/// adds one level and each closing removes one. A pair is reported only when its opening
		/// sits on nLine itself at level zero, and that line's fold level then becomes a bound:
		/// tokens on lines folded shallower than it are not counted.
		/// </summary>
		public static void SearchForOpenBracket(SynEdControl syned, int nLine, out int iNestingLevel, out BracketPair BPair, out IMToken StartToken)
		{
			IList<string> sts = new List<string>();
			int nMyFold = 0;
			iNestingLevel = 0;
			BPair = null;
			StartToken = null;
			sts = Fun.Map(i => syned.Buffer.GetLineText(i),
				Fun.SeqI(nLine, 1, syned.Buffer.LineCount - nLine)) as IList<string>;
			int nCurLine = nLine;
			foreach (string st in sts)
			{
				MDeclScanner scanner = MDeclScanner.CreateSingleLineScanner(new MDeclScanner.SingleState(), st);
				while (scanner.HasToken)
				{
					IMToken t = scanner.Peek();
					scanner.Consume();
					int startoff = syned.Buffer.GetLineStartOffset(nLine) + t.Pos.StartOffset;
					string s = syned.Buffer.GetText(startoff, t.Pos.Length);
					foreach (BracketPair Bpair in BracketPairs)
					{
						if (Bpair.EndId != Bpair.StartId)
						{
							if (Bpair.StartId == t.TokenType)
							{
								if (iNestingLevel == 0)
								{
									if (nCurLine == nLine)
									{
										BPair = Bpair;
										StartToken = t;
										nMyFold = syned.Buffer.FoldHandler.GetFoldLevel(syned.Buffer, nLine);
									}
								}
								if (syned.Buffer.FoldHandler.GetFoldLevel(syned.Buffer, nCurLine) < nMyFold)
								{
									// This break only leaves the pair loop, so the skipped token
									// is not counted and scanning continues with the next token.
									break;
								}
								iNestingLevel++;
								break;

							}
							if (Bpair.EndId == t.TokenType)
							{
								if (syned.Buffer.FoldHandler.GetFoldLevel(syned.Buffer, nCurLine) < nMyFold)
								{
									break;
								}
								iNestingLevel--;
								break;
							}
						}
					}
				}
				nCurLine++;
			}
		}

		/// <summary>
		/// Derives the indent of nLine from the tokens of the line above it, and rewrites every
		/// bracket keyword found there in uppercase directly in the buffer. Each opening token adds
		/// one TabSize and each closing token subtracts one, and the sum is added to the fold level
		/// of nLine unless it is negative. With TabSize 4 and fold level 0, "SEC X" gives 4 and
		/// "END_SEC" gives 0.
		/// </summary>
		public int GetIndentForLine(SynEdControl control, int nLine)
		{
			if (nLine == 0)
			{
				return 0;
			}
			string stLine = control.Buffer.GetLineText(nLine - 1);
			int indent = 0;
			MDeclScanner scanner = MDeclScanner.CreateSingleLineScanner(new MDeclScanner.SingleState(), stLine);
			int nIndentingStuff = 0;
			while (scanner.HasToken)
			{
				IMToken t = scanner.Peek();
				scanner.Consume();
				int startoff = control.Buffer.GetLineStartOffset(nLine - 1) + t.Pos.StartOffset;
				string s = control.Buffer.GetText(startoff, t.Pos.Length);
				foreach (BracketPair Bpair in s_BracketPairs)
				{
					if (Bpair.EndId == Bpair.StartId)
					{
						if (Bpair.StartId == t.TokenType)
						{
							// ToUpperInvariant keeps the length, so the offsets of later tokens on
							// the line stay valid after the replacement.
							control.Buffer.Remove(startoff, t.Pos.Length);
							control.Buffer.Insert(startoff, s.ToUpperInvariant());
						}
					}
					else
					{
						if (Bpair.StartId == t.TokenType)
						{
							control.Buffer.Remove(startoff, t.Pos.Length);
							control.Buffer.Insert(startoff, s.ToUpperInvariant());
							nIndentingStuff++;
							break;
						}
						else if (Bpair.EndId == t.TokenType)
						{
							control.Buffer.Remove(startoff, t.Pos.Length);
							control.Buffer.Insert(startoff, s.ToUpperInvariant());
							nIndentingStuff--;
							break;
							
						}
					}
				}
				// The counter is reset after every token, so each opening or closing keyword
				// shifts the indent by exactly one tab size.
				if (nIndentingStuff > 0)
				{
					indent += control.Properties.TabSize;
					nIndentingStuff = 0;
				}
				else if (nIndentingStuff < 0)
				{
					indent -= control.Properties.TabSize;
					nIndentingStuff = 0;
				}
			}
            // While inserted definitions are pending, no indent is added, because that text
            // already carries its own tabs.
            if (m_bAddedDefs)
                return 0;
			if (indent >= 0)
				return indent + control.Buffer.FoldHandler.GetFoldLevel(control.Buffer, nLine);
			else
				return control.Buffer.FoldHandler.GetFoldLevel(control.Buffer, nLine);
		}


		public bool BeforeUserInput(SynEdControl control, char ch)
		{
			return false;
		}

		/// <summary>
		/// Only a caret on SEC or END_SEC is handled, and any other token leaves both outputs at
		/// -1. SEC searches forward from the start of the caret line and END_SEC searches backward,
		/// each stopping when the nesting count returns to zero.
		/// </summary>
		public void FindMatchingBracket(SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow,
			out int nBracketOffset, out int nBracketLength)
		{
			Token t = control.GetToken(control.CaretPosition);
			string str = (t != null) ? DeclISH.GetTokenText(control, t, control.CaretLine) : string.Empty;
			nBracketOffset = nBracketLength = -1;
			if (GenH.StrEqCI(str, ST_SEC))
			{
				int nLn = control.CaretLine;
				int level = 0;
				for (; nLn < control.Buffer.LineCount; nLn++)
				{
					MDeclScanner sc = MDeclScanner.CreateSingleLineScanner(
						new MDeclScanner.SingleState(), control.Buffer.GetLineText(nLn));
					while (sc.HasToken)
					{
						IMToken tok = sc.Peek();
						// A SEC on the caret line raises the level first, so the END_SEC that
						// brings it back to zero is the match. For example, SEC A, SEC B, END_SEC,
						// END_SEC gives levels 1, 2, 1, 0 and selects the last one.
						if (tok.TokenType == (EMTokenType)(MToken.KeySEC))
						{
							level++;
						}
						else if (tok.TokenType == (EMTokenType)(MToken.KeyEndSEC))
						{
							level--;
							if (level == 0)
							{
								nBracketLength = ST_ENDSEC.Length;
								nBracketOffset = control.Buffer.GetLineStartOffset(nLn) +
									tok.Pos.Column;
								return;
							}
						}
						sc.Consume();
					}
				}
			}
			else if (GenH.StrEqCI(str, ST_ENDSEC))
			{
				int nLn = control.CaretLine;
				int level = 0;
				for (; nLn >= 0; nLn--)
				{
					MDeclScanner sc = MDeclScanner.CreateSingleLineScanner(
						new MDeclScanner.SingleState(), control.Buffer.GetLineText(nLn));
					while (sc.HasToken)
					{
						IMToken tok = sc.Peek();
						if (tok.TokenType == (EMTokenType)(MToken.KeyEndSEC))
						{
							level++;
						}
						else if (tok.TokenType == (EMTokenType)(MToken.KeySEC))
						{
							level--;
							if (level == 0)
							{
								nBracketLength = ST_SEC.Length;
								nBracketOffset = control.Buffer.GetLineStartOffset(nLn) +
									tok.Pos.Column;
								return;
							}
						}
						sc.Consume();
					}
				}
			}
		}

		/// <summary>
		/// Returns the token ending just before nPosition, or null at position 0 or when that
		/// token's text is ".". nLineToken receives the physical line of the position.
		/// </summary>
		public Token FindPreSelectionToken(SynEdControl syned, int nPosition, out int nLineToken)
		{
			nLineToken = syned.FindPhysicalLineByScreenLine(syned.FindScreenLineByOffset(nPosition));
			Token t = nPosition == 0 ? null : syned.GetToken(nPosition - 1);
			if (t != null &&
				GenH.StrEqCI(DeclISH.GetTokenText(syned, t, nLineToken), "."))
			{
				return null;
			}
			return t;
		}

		/// <summary>
		/// Does the same as FindPreSelectionToken but without the dot check.
		/// </summary>
		public Token FindPreCaretToken(SynEdControl syned, int nPosition, out int nLineToken)
		{
			nLineToken = syned.FindPhysicalLineByScreenLine(syned.FindScreenLineByOffset(nPosition));
			Token t = nPosition == 0 ? null : syned.GetToken(nPosition - 1);
			return t;
		}


		public string NoWordSep
		{
			get { return "_#%-"; }
		}

		public string WordBreakChars
		{
			get { return string.Empty; }
		}

		public bool OpenIntellisenseOnUserInput(SynEdControl syned)
		{
			return false;
		}

		/// <summary>
		/// Returns false only when the token's text is a dot.
		/// </summary>
		public bool ReplaceIntelliSenseToken(SynEdControl control, Token token)
		{
			 return !(GenH.StrEqCI(DeclISH.GetTokenText(control, token, control.CaretLine), "."));
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Enumerates a token stream and consumes it, so each scanner can be enumerated only once.
		/// Whitespace tokens longer than one character are split into single-character tokens with
		/// consecutive offsets and columns; for example, three spaces at column 4 become tokens at
		/// columns 4, 5 and 6.
		/// </summary>
		private class WSAdaptor : IEnumerable<IMToken>
		{
			#region Members

			private ITokenStream m_ts;
			private string m_stText;

			#endregion

			#region Construction

			public WSAdaptor(ITokenStream ts, string stText)
			{
				m_ts = ts;
				m_stText = stText;
			}

			#endregion

			#region Implementation of IEnumerable<MToken>

			public IEnumerator<IMToken> GetEnumerator()
			{
				while (m_ts.HasToken)
				{
					IMToken t = m_ts.Peek();
					m_ts.Consume();
					if (t.TokenType == (EMTokenType)(MDeclTokenType.WhiteSpace) && t.Pos.Length > 1)
					{
						for (int iChar = 0; iChar != t.Pos.Length; iChar++)
						{
							yield return new MToken(
								(EMTokenType)MDeclTokenType.WhiteSpace,
								new TokPos(t.Pos.StartOffset + iChar, t.Pos.Line, t.Pos.Column + iChar, 1));
						}

					}
					else
					{
						yield return t;
					}
				}
			}

			#endregion

			#region Implementation of IEnumerable

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			#endregion
		}

		#endregion
	}
}
