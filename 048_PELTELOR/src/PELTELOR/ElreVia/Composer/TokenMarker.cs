/*
 * Drives the module declaration editor: syntax colouring, auto-indentation, SEC/END_SEC matching
 * and IntelliSense pop-ups. MarkTokens scans one line with MDeclScanner, starting from the state
 * the previous line ended in, and maps each token to a style byte. AutoIndent and GetIndentForLine
 * use the static bracket pairs and the buffer's fold levels to decide indentation. AutoIndent can
 * also insert a section's mandatory definitions and raise m_bAddedDefs, which AfterUserInput and
 * GetIndentForLine then read. Initialize must run before IntelliSense is used, and it turns on
 * read-only mode, which blocks every buffer edit made here, when no authoring service is present.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;
using Token = PELTELOR.ElreVia.Controls.Controls.Token;

namespace PELTELOR.ElreVia.Composer
{
	internal class TokenMarker : ITokenMarker
	{
		#region Fields

		/// <summary>
		/// These keyword texts build the bracket pairs and the inserted text; lookups against typed
		/// text elsewhere use the case-insensitive StrEqCI.
		/// </summary>
		public static readonly string ST_SEC = "SEC";
		public static readonly string ST_ENDSEC = "END_SEC";
		public static readonly string ST_MODULE = "MODULE";
		public static readonly string ST_IMPORTS = "IMPORTS";
		public static readonly string ST_IMPLEMENTED = "IMPLEMENTED_BY";

		/// <summary>
		/// Style bytes passed to ITokenHandler.HandleToken; GetTokenType also returns the editor's
		/// own Token.END and Token.WHITESPACE values.
		/// </summary>
		public const byte BOOLEAN = 10;     // Constants for token style
		public const byte DATE = 11;
		public const byte DATE_AND_TIME = 12;
		public const byte DURATION = 13;
		public const byte TIME_OF_DAY = 14;
		public const byte DOUBLE_BYTE_STRING = 15;
		public const byte SINGLE_BYTE_STRING = 16;
		public const byte INTEGER = 17;
		public const byte REAL = 18;
		public const byte COMMENT = 19;			// comment
		public const byte PRAGMA = 20;			
		public const byte DIRECT_VARIABLE = 21; // direct variable
		public const byte IDENTIFIER = 22;    // identifier
		public const byte OPERATOR = 23;      // delemiter
		public const byte KEYWORD = 24;       // keyword	
		public const byte ERROR = 100;      // error

		/// <summary>
		/// Set by AutoIndent when it inserted definitions; AfterUserInput clears it, and while it
		/// is set GetIndentForLine returns 0.
		/// </summary>
		public bool m_bAddedDefs = false;
		private DeclIntelliSense m_IntelliSense;
		private int m_nProj;
		private bool m_bInitialized = false;
		private bool m_bReadOnly = false;
		/// <summary>
		/// Static and shared by all instances, filled once by the static constructor; the loops
		/// that read it stop at the first matching pair, so order matters.
		/// </summary>
		public static IList<BracketPair> s_BracketPairs = new List<BracketPair>();

		#endregion

		#region Constructors

		static TokenMarker()
		{
			s_BracketPairs.Add(new BracketPair(EMTokenType.SEC, EMTokenType.ENDSEC, ST_SEC, ST_ENDSEC));
			// MODULE and IMPLEMENTED_BY use the same id for start and end; SearchForOpenBracket
			// skips such symmetric pairs, and GetIndentForLine only upper-cases them without
			// changing nesting.
			s_BracketPairs.Add(new BracketPair(EMTokenType.MODULE, EMTokenType.MODULE, ST_MODULE, ST_MODULE));
			s_BracketPairs.Add(new BracketPair(EMTokenType.IMPLEMENTEDBY, EMTokenType.IMPLEMENTEDBY, ST_IMPLEMENTED, ST_IMPLEMENTED));
		}

		public TokenMarker()
		{
			m_IntelliSense = new DeclIntelliSense();
		}

		#endregion

		#region Public Methods

		public void Initialize(Fun1<bool, IModuleDeclObject> getObj, SynEdControl syned)
		{
            m_bReadOnly = !Licensing.IsAuthoringServicePresent();
			m_IntelliSense.Initialize(getObj);
			// getObj(false) is called at once for the project handle, so it must already return an
			// object here.
			m_nProj = getObj(false).MetaObject.ProjectHandle;
			m_bInitialized = true;
		}

		public string GetOnlineHelpUrl(SynEdControl control)
		{
			string stHelpUrl = DeclIntelliSense.FindEntrySpecOnlineHelpUrl(control);
			// Falls back to the general module declaration help topic when no entry-specific page
			// is found.
			return (stHelpUrl != null)
				? stHelpUrl
				: "ApplicationComposer.chm::/ac_module_declaration.htm";
		}

		public string GetOnlineHelpKeyword(SynEdControl control)
		{
			return null;
		}

		#endregion

		#region Internal Properties

		public DeclIntelliSense DeclIntelliSense { get { return m_IntelliSense; } }

		#endregion

		#region ITokenMarker Member

		public bool Initialized
		{
			get { return m_bInitialized; }
		}

		public bool ReadOnly
		{
			get { return m_bReadOnly; }
		}

		public static IList<BracketPair> BracketPairs
		{
			get { return s_BracketPairs; }
		}

		/// <summary>
		/// Contexts are MDeclScanner.SingleState values, and null means a fresh state. The returned
		/// end state becomes the next line's prevContext. bNextLineRequested is true when it
		/// differs from the end state stored earlier for this line, because the next line's
		/// colouring may then change.
		/// </summary>
		public object MarkTokens(object prevContext, object currentContext, ITokenHandler tokenHandler, int nLine, string stLine, Graphics graphics, out bool bNextLineRequested)
		{
			MDeclScanner.SingleState prev = (prevContext != null) ? (MDeclScanner.SingleState)prevContext
				: new MDeclScanner.SingleState();

			MDeclScanner scanner = MDeclScanner.CreateSingleLineScanner(prev, stLine);

			var wstokens = new WSAdaptor(scanner, stLine);
			// Whitespace runs are split into one-character tokens by WSAdaptor before styling.
			foreach (var t in wstokens)
			{
				byte type = GetTokenType(t);
				tokenHandler.HandleToken(type, t.Pos.Column, t.Pos.Length, graphics, null);
			}

			// note: the token id value passed here is of no special interest until the TokenMarker implementation is
			// changed to return some custom EOL Token with specific TokenId
			tokenHandler.HandleToken(Token.END, stLine.Length, 0, graphics, null);

			MDeclScanner.SingleState current = (currentContext != null) ? (MDeclScanner.SingleState)currentContext
				: new MDeclScanner.SingleState();

			bNextLineRequested = !scanner.GetState().Equals(current);
			return scanner.GetState();
		}

		#region Helpers

		/// <summary>
		/// Unknown token types and unknown literal classes both map to ERROR.
		/// </summary>
		public static byte GetTokenType(IMToken t)
		{
			switch (t.TokenType)
			{
				case EMTokenType.MODULE:
				case EMTokenType.SEC:
				case EMTokenType.ENDSEC:
				case EMTokenType.IMPORTS:
				case EMTokenType.IMPLEMENTEDBY:
					return KEYWORD;

				case EMTokenType.EQ:
				case EMTokenType.ASS:
					return OPERATOR;

				case EMTokenType.ID:
					return IDENTIFIER;

				case EMTokenType.EOI:
					return Token.END;

				case EMTokenType.WS:
					return Token.WHITESPACE;

				case EMTokenType.COM:
				case EMTokenType.IECCOM:
					return COMMENT;

				case EMTokenType.ERR:
					return ERROR;

				case EMTokenType.LIT:
					// Integer literals are recognised by interface and other literals by their
					// TypeClass; the cast assumes every non-integer LIT token implements
					// IMTokenLit.
					if (t is IMTokenIntLit) return INTEGER;
					IMTokenLit a = (IMTokenLit)t;
					return GetTokenTypeFromNonIntClass(a.Class);
					
				default:
					return ERROR;
			}
		}

		private static byte GetTokenTypeFromNonIntClass(TypeClass tc)
		{
			switch (tc)
			{
				case TypeClass.BOOL: return BOOLEAN;
				case TypeClass.DATE: return DATE;
				case TypeClass.DT: return DATE_AND_TIME;
				case TypeClass.TIME:
				case TypeClass.LTIME: return DURATION;
				case TypeClass.TOD: return TIME_OF_DAY;
				case TypeClass.REAL:
				case TypeClass.LREAL:
				// LWORD literals are coloured as REAL here.
				case TypeClass.LWORD: return REAL;
				case TypeClass.WSTRING: return DOUBLE_BYTE_STRING;
				case TypeClass.STRING: return SINGLE_BYTE_STRING;
				default: return ERROR;
			}			
		}

		#endregion

		public bool AfterKeyDown(SynEdControl syned, KeyEventArgs e)
		{
			// Any key press closes an open IntelliSense list; returning false leaves the key to
			// the editor.
			if (syned.IntelliSense != null)
				syned.CloseIntelliSense(true);
			return false;
		}

		public bool AfterUserInput(SynEdControl control, char ch)
		{
			int nLineToken = -1;
			Token t = FindPreCaretToken(control, control.CaretPosition, out nLineToken);
			string stText = null;
			if (t != null && nLineToken != -1)
			{
				stText = DeclIntelliSense.GetTokenText(control, t, nLineToken);
			}
			else
				stText = null;
			// Counts as a dot token when its text is "." or it has more than one character; for
			// example, the caret after "ab" gives length 2 and so true.
			bool bIsDotToken = (t != null)
				? (stText == ".") || (t.Length > 1)
				: false;
			IInputAssistantCategory[] acCats;
			Guid category;
			IntelliSenseItem[] items = m_IntelliSense.GetItemsForToken(control, stText, bIsDotToken, out acCats, out category);

			// Opens the list only when there are items, no list is already open, and the typed
			// character is neither a newline nor '|', then preselects the current token text.
			if (items.Length > 0 && control.IntelliSense == null && ch != '\n' && ch != '|')
			{
				control.OpenIntelliSense(control.CaretPosition, items);
				control.IntelliSense.SetSelection(stText, false);
			}


			// insert missing mandatory definitions (eg. PAR unit := [creates default unit]) after section-keyword was typed.
			if (!m_bReadOnly && m_bAddedDefs)
			{
				// The flag is cleared first so this runs only once per insertion. The character
				// before the caret is removed and the caret moves to the end of the following
				// line.
				m_bAddedDefs = false;
				control.Buffer.Remove(control.CaretPosition-1, 1);
                control.GotoNextLine(false);
                control.GotoEndOfLine(false);
			}
			return false;
		}

		/// <summary>
		/// Returns the text to insert after a line break, or an empty string when nLine opens
		/// nothing left unclosed. Example: "SEC X" with no later END_SEC yields nesting 1, so the
		/// result is the section's mandatory definitions, then the indent, then "END_SEC".
		/// </summary>
		public string AutoIndent(SynEdControl control, int nLine)
		{
		    int nNestingLevel = 0;
		    BracketPair bPair = null;
		    IMToken startToken = null;
			SearchForOpenBracket(control, nLine, out nNestingLevel, out bPair, out startToken);

			// validity of result ensured by subsequent calls
 			if (bPair != null && startToken != null && nNestingLevel > 0)
		    {
		        int nIndentLevel = control.Buffer.FoldHandler.GetFoldLevel(control.Buffer, nLine);
		        // The fold level is used as a count of spaces, which are then turned into tabs at
		        // the editor's tab size.
		        string stIndent = new string(' ', nIndentLevel);
		        stIndent = TextUtilities.SpacesToTabs(stIndent, control.Properties.TabSize);

                // add missing mandatory definitions, skipping already defined ones. Auto indent.
		        string stCommit = string.Empty;
		        string stSectionName = null;
				if (DeclIntelliSense.FindSectionOfLine(control, control.CaretLine, out stSectionName))
				{
					foreach (IEntrySpec entry in m_IntelliSense.GetMandDefsOfSec(stSectionName))
					{
						// Each IDefSpec becomes a "NAME := " line and each ISecSpec an empty
						// nested SEC/END_SEC block, both one tab deeper than the indent.
						if (entry is IDefSpec)
							stCommit += stIndent + "\t" + entry.Name + " := \n";
						else if (entry is ISecSpec)
							stCommit += stIndent + "\t" + ST_SEC + " " + entry.Name + "\n\n" + stIndent + "\t" + ST_ENDSEC + "\n";
					}
				}
	
				// Raising the flag makes the next AfterUserInput move the caret and makes
				// GetIndentForLine return 0.
				m_bAddedDefs = stCommit != string.Empty;
		        return stCommit + stIndent + bPair.EndString;
		    }
		    return string.Empty;
		}

		/// <summary>
		/// Scans from nLine to the end of the buffer, adding one for each opener and subtracting
		/// one for each closer of the asymmetric pairs. Only an opener on nLine itself sets BPair,
		/// StartToken and the reference fold level, and tokens on lines folded shallower than that
		/// reference are not counted. A positive result means the opener on nLine is still open.
		/// </summary>
		public static void SearchForOpenBracket(SynEdControl syned, int nLine, out int iNestingLevel, out BracketPair BPair, out IMToken StartToken)
		{
            IList<string> rgStLines = new List<string>();
			int nSectionFoldLevel = 0;
			// search this nesting level for section start tokens
			iNestingLevel = 0;
			BPair = null;
			StartToken = null;
			// Collects the texts of the lines from nLine through the last line of the buffer.
			rgStLines = PELTELOR.ElreVia.Utilities.Fun.Map(i => syned.Buffer.GetLineText(i), PELTELOR.ElreVia.Utilities.Fun.SeqI(nLine, 1, syned.Buffer.LineCount - nLine)) as IList<string>;

			int nCurrentLine = nLine;
			foreach (string line in rgStLines)
			{
				MDeclScanner m_scanner = MDeclScanner.CreateSingleLineScanner(new MDeclScanner.SingleState(), line);
				while (m_scanner.HasToken)
				{
					IMToken m_t = m_scanner.Peek();
					m_scanner.Consume();

					int nPos = syned.Buffer.GetLineStartOffset(nLine) + m_t.Pos.StartOffset;
					string stToken = syned.Buffer.GetText(nPos, m_t.Pos.Length);

					// At most one pair is applied per token, because each branch breaks out once a
					// pair matches.
					foreach (BracketPair bp in BracketPairs)
					{
						if (bp.EndId != bp.StartId)	// non-symmetric sections: SEC, MODULE...
						{
							if (bp.StartId == m_t.TokenType)
							{
								// Example: SEC on nLine raises nesting to 1, and a later END_SEC
								// at the same or a deeper fold level brings it back to 0.
								if (iNestingLevel == 0 && nCurrentLine == nLine)
								{
									BPair = bp;
									StartToken = m_t;
									nSectionFoldLevel = syned.Buffer.FoldHandler.GetFoldLevel(syned.Buffer, nLine);
								}
								if (syned.Buffer.FoldHandler.GetFoldLevel(syned.Buffer, nCurrentLine) < nSectionFoldLevel)
									break;	// new section started
								iNestingLevel++;
								break;
							}
							else if (bp.EndId == m_t.TokenType)
							{
								if (syned.Buffer.FoldHandler.GetFoldLevel(syned.Buffer, nCurrentLine) < nSectionFoldLevel)
									break;	// section already closed
								iNestingLevel--;
								break;
							}
						}
					}
				}
				nCurrentLine++;
			}
		}

		/// <summary>
		/// Derives the indent of nLine from the previous line: each opener token adds one tab size
		/// and each closer subtracts one, and the total is added to nLine's fold level. A negative
		/// total falls back to the fold level alone. Unless read-only, it also upper-cases every
		/// bracket keyword on the previous line. Example: "sec A" with tab size 4 and fold level 0
		/// becomes "SEC A" and gives 4.
		/// </summary>
		public int GetIndentForLine(SynEdControl control, int nLine)
		{
			if (nLine == 0)
				return 0;

			string stLine = control.Buffer.GetLineText(nLine - 1);
			int indent = 0;
			MDeclScanner m_scanner = MDeclScanner.CreateSingleLineScanner(new MDeclScanner.SingleState(), stLine);
			int iNestingLevel = 0;

			while (m_scanner.HasToken)
			{
				IMToken m_t = m_scanner.Peek();
				m_scanner.Consume();

				int nPos = control.Buffer.GetLineStartOffset(nLine - 1) + m_t.Pos.StartOffset;
				string stToken = control.Buffer.GetText(nPos, m_t.Pos.Length);

				foreach (BracketPair bp in s_BracketPairs)
				{
					if (bp.EndId == bp.StartId)
					{
						if (!m_bReadOnly && bp.StartId == m_t.TokenType)
						{
							// Removing and reinserting text of the same length keeps the offsets
							// of later tokens valid.
							control.Buffer.Remove(nPos, m_t.Pos.Length);
							control.Buffer.Insert(nPos, stToken.ToUpperInvariant());
						}
					}
					else
					{
						if (!m_bReadOnly && bp.StartId == m_t.TokenType)
						{
							control.Buffer.Remove(nPos, m_t.Pos.Length);
							control.Buffer.Insert(nPos, stToken.ToUpperInvariant());
							iNestingLevel++;
							break;
						}
						else if (!m_bReadOnly && bp.EndId == m_t.TokenType)
						{
							control.Buffer.Remove(nPos, m_t.Pos.Length);
							control.Buffer.Insert(nPos, stToken.ToUpperInvariant());
							iNestingLevel--;
							break;
						}
					}
				}
				// Nesting is reset after every token, so each opener or closer moves the indent by
				// exactly one tab size.
				if (iNestingLevel > 0)
				{
					indent += control.Properties.TabSize;
					iNestingLevel = 0;
				}
				else if (iNestingLevel < 0)
				{
					indent -= control.Properties.TabSize;
					iNestingLevel = 0;
				}
			}
			// After definitions were inserted the indent text is already in place, so no further
			// indent is given.
			if (m_bAddedDefs)
				return 0;
			return (indent >= 0)
				? indent + control.Buffer.FoldHandler.GetFoldLevel(control.Buffer, nLine)
				: control.Buffer.FoldHandler.GetFoldLevel(control.Buffer, nLine);
		}

		public bool BeforeUserInput(SynEdControl control, char ch)
		{
			return false;
		}

		/// <summary>
		/// Finds the partner of a SEC or END_SEC under the caret by counting nesting, scanning
		/// forward from the caret line for SEC and backward for END_SEC. Both outputs stay -1 when
		/// the caret is on another token or no partner is found.
		/// </summary>
		public void FindMatchingBracket(SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, out int nBracketOffset, out int nBracketLength)
		{
			Token token = control.GetToken(control.CaretPosition);
			string stToken = (token != null) ? DeclIntelliSense.GetTokenText(control, token, control.CaretLine) : string.Empty;
			nBracketOffset = -1;
			nBracketLength = -1;
			if (GenH.StrEqCI(stToken, ST_SEC))
			{
				int nCurrentLine = control.CaretLine;
				int lockFoldLevel = 0;
				for (; nCurrentLine < control.Buffer.LineCount; nCurrentLine++)
				{
					MDeclScanner m_scanner = MDeclScanner.CreateSingleLineScanner(new MDeclScanner.SingleState(), control.Buffer.GetLineText(nCurrentLine));
					while (m_scanner.HasToken)
					{
						IMToken m_t = m_scanner.Peek();
						if (m_t.TokenType == EMTokenType.SEC)
						{
							lockFoldLevel++;
						}
						else if (m_t.TokenType == EMTokenType.ENDSEC)
						{
							lockFoldLevel--;

							Debug.Assert(lockFoldLevel >= 0);
							if (lockFoldLevel == 0)
							{
								// The match starts at the token's column on its line and always
								// spans the length of the END_SEC keyword.
								nBracketLength = ST_ENDSEC.Length;
								nBracketOffset = control.Buffer.GetLineStartOffset(nCurrentLine) + m_t.Pos.Column;
								return;
							}
						}
						m_scanner.Consume();
					}
				}
			}
			else if (GenH.StrEqCI(stToken, ST_ENDSEC))
			{
				int nCurrentLine = control.CaretLine;
				int lockFoldLevel = 0;
				for (; nCurrentLine >= 0; nCurrentLine--)
				{
					MDeclScanner m_scanner = MDeclScanner.CreateSingleLineScanner(new MDeclScanner.SingleState(), control.Buffer.GetLineText(nCurrentLine));
					while (m_scanner.HasToken)
					{
						IMToken m_t = m_scanner.Peek();

						if (m_t.TokenType == EMTokenType.ENDSEC)
							lockFoldLevel++;
						else if (m_t.TokenType == EMTokenType.SEC)
						{
							lockFoldLevel--;

							Debug.Assert(lockFoldLevel >= 0);
							if (lockFoldLevel == 0)
							{
								nBracketLength = 3;	// word "SEC"
								nBracketOffset = control.Buffer.GetLineStartOffset(nCurrentLine) + m_t.Pos.Column;
								return;
							}
						}
						m_scanner.Consume();
					}
				}
			}
		}

		/// <summary>
		/// Returns the token before nPosition, or null at position 0 or when that token is a dot;
		/// nLineToken gets the physical line of the position.
		/// </summary>
		public Token FindPreSelectionToken(SynEdControl syned, int nPosition, out int nLineToken)
		{
			nLineToken = syned.FindPhysicalLineByScreenLine(syned.FindScreenLineByOffset(nPosition));
			Token t = (nPosition == 0) ? null : syned.GetToken(nPosition - 1);
			if (t != null && GenH.StrEqCI(DeclIntelliSense.GetTokenText(syned, t, nLineToken), "."))
				return null;
			return t;
		}

		/// <summary>
		/// Same as FindPreSelectionToken, but a preceding dot token is returned too.
		/// </summary>
		public Token FindPreCaretToken(SynEdControl syned, int nPosition, out int nLineToken)
		{
			nLineToken = syned.FindPhysicalLineByScreenLine(syned.FindScreenLineByOffset(nPosition));
			Token t = (nPosition == 0) ? null : syned.GetToken(nPosition - 1);
			return t;
		}

		public string NoWordSep
		{
			get
			{
				// These characters count as part of a word, so identifiers containing them are
				// selected whole.
				return @"_#%-";
			}
		}

		public string WordBreakChars
		{
			get
			{
				return string.Empty;	// empty; the regular backslash confuses the word breaking for live errors
			}
		}

		public bool OpenIntellisenseOnUserInput(SynEdControl syned)
		{
			return false;
		}

		public bool ReplaceIntelliSenseToken(SynEdControl control, Token token)
		{
			string stToken = DeclIntelliSense.GetTokenText(control, token, control.CaretLine);
			// A dot is kept rather than replaced when an IntelliSense item is committed.
			return stToken != ".";
		}

		#endregion

		#region Adaptor class to convert white space runs into chunks of a single white space for token marking
		
		/// <summary>
		/// Consumes the scanner it wraps while enumerating, returning non-whitespace tokens and
		/// single-character whitespace tokens unchanged.
		/// </summary>
		private class WSAdaptor : IEnumerable<IMToken>
		{
            private ITokenStream m_ts;
			private String m_stText;

            public WSAdaptor(ITokenStream ts, String stText)
            {
				m_ts = ts;
				m_stText = stText;
            }

            /// <summary>
            /// Enumerates over all tokens, splitting each run of several white space characters into one-character white space tokens
            /// </summary>
            public IEnumerator<IMToken> GetEnumerator()
            {
				while (m_ts.HasToken)
				{
					IMToken t = m_ts.Peek();
					m_ts.Consume();

					if (t.TokenType == EMTokenType.WS)
					{
						if (t.Pos.Length > 1)
						{
							// every character of the run becomes an individual token
							for (int i = 0; i != t.Pos.Length; i++)
							{
								// Example: a run of three spaces at column 4 yields tokens at
								// columns 4, 5 and 6, each one long.
								yield return new MToken(EMTokenType.WS, new TokPos(t.Pos.StartOffset + i, t.Pos.Line, t.Pos.Column + i, 1));
							}
						}
						else
							yield return t;
					}
					else
						yield return t;
				}
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
		}
		
		#endregion
	}

	/// <summary>
	/// Links the opening and closing token ids of a construct with their keyword texts; AutoIndent
	/// appends EndString as the closer it inserts.
	/// </summary>
	public class BracketPair
	{
		EMTokenType m_StartId;
		EMTokenType m_EndId;

		string m_StartString;
		string m_EndString;

		public BracketPair(EMTokenType StartI, EMTokenType EndI, string Start, string End)
		{
			m_StartId = StartI;
			m_EndId = EndI;
			m_StartString = Start;
			m_EndString = End;
		}

		public EMTokenType StartId { get { return m_StartId; } }
		public EMTokenType EndId { get { return m_EndId; } }
		public string StartString { get { return m_StartString; } }
		public string EndString { get { return m_EndString; } }
	}
}
