using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using static PELTELOR.ElreVia.Core.SystemInstances;
using ST = PELTELOR.ElreVia.Composer.EMTokenType;
using IST = PELTELOR.ElreVia.Core.LanguageModel.IToken;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Scanner over the MDecl domain language.
	/// Notes:
	/// - MDecl has two modes, a single-line and a multi-line one. See the constructors.
	/// </summary>
	public class MDeclScanner : ITokenStream
	{
		#region Scanner state machine defines

		/// <summary>
		/// Carries the sub-state and comment depth from the end of one line to the start of the
		/// next, so single-line scanning can resume inside a string or a nested comment.
		/// </summary>
		public struct SingleState
		{
			int m_iSubState;
			int m_iCommentDepth;
			
			internal SingleState (int iSubState, int iCommentDepth)
			{
				m_iSubState    = iSubState;
				m_iCommentDepth = iCommentDepth;
			}
			
			internal int SubState
			{
				get { return m_iSubState; }
			}
			
			internal int CommentDepth
			{
				get { return m_iCommentDepth; }
			}
		}

		private enum State
		{
			REG,	// regular-state - we begin at the beginning, do syntax check, possibly hitting EOI, SubState-changing character, state change character
			EOI,	// end-of-input: no chars left to give out
		}

		private enum SubState
		{
			REG,	// this is the only "state" in which we recognize keywords, identifiers etc and give back tokens
			COMMENT,
			STRING,
			WSTRING,
		}

		#endregion

		private string m_stIn;

		private bool		m_bSingleLineMode;		// otherwise multi-line mode
		private int			m_idx;					// the index of the first unconsumed input character
		private int			m_iLine;				// the line of the first unconsumed input character
		private int			m_idxCurLineStart;		// the index at which the current line starts

		private State		m_state;
		private SubState	m_subState;
		private int			m_iCommentDepth;

		private IMToken		m_cur;					// a cached token
		private IScanner	m_scanner;				// for lexical units logic

		private IDictionary<string, ST> m_keywords;

		/// <see cref="DefaultKeywords"/>
		public MDeclScanner(IScanner scanner, IDictionary<string, ST> keywords)
		{
			if (scanner == null || keywords == null) {
				throw new ArgumentNullException("MDeclScanner");
			}
			
			m_stIn				= null;
			m_bSingleLineMode	= true;
			
			m_state				= State.EOI;
			
			m_scanner			= scanner;
			m_keywords			= keywords;
			
			Init();
		}

		/// <see cref="DefaultKeywords"/>
		public MDeclScanner(IScanner scanner, IDictionary<string, ST> keywords, string stInput)
		{
			if (scanner == null || keywords == null || stInput == null) {
				throw new ArgumentNullException("MDeclScanner");
			}
			
			m_stIn				= stInput;
			m_bSingleLineMode	= false;
			
			m_state				= State.REG;
			
			m_scanner			= scanner;
			m_keywords			= keywords;
			
			Init();
		}

		#region Implementation of ITokenStream
		
		private void Init()
		{
			m_idx					= 0;
			m_iLine					= 0;
			m_idxCurLineStart		= 0;
			m_iCommentDepth			= 0;
			
			m_subState				= SubState.REG;
			
			m_cur					= null;
		}

		/// <summary>
		/// The rules kept: HasToken holds until the EOI token itself is consumed, the index stays
		/// inside the input, and the sub-state is COMMENT exactly when the depth is non-zero.
		/// </summary>
		private bool CheckInvariants()
		{
			return	// InvHasToken
				HasToken == (m_state != State.EOI || m_cur != null)
				// InvEOI
				&& (m_state != State.EOI || ((m_stIn == null && m_idx==0) || (m_idx == m_stIn.Length)))
				// InvIllegalIdx
				&& (m_stIn != null || m_idx != 0 || m_state == State.EOI)
				// InvIdx
				&& (m_state == State.EOI || (			   m_stIn != null 
																&& 0 <= m_idx 
																&& m_idx <= m_stIn.Length
											))
				// InvIdxCurLineStart
				&& (m_idx >= m_idxCurLineStart)
				// InvInMultiLine
				&& (m_bSingleLineMode
					|| m_idx == m_stIn.Length
					|| m_subState == SubState.REG
				   )
				// InvCommentDepth
				&& (m_iCommentDepth >= 0)
				// InvCommentSubState
				&& ((m_subState == SubState.COMMENT) == (m_iCommentDepth != 0))
				// InvScanner
				&& (m_scanner != null)        
				;
		}
		
		/// <seealso cref="ITokenStream.HasToken"/>
		public bool HasToken {
			get {
				return m_state != State.EOI || m_cur != null;
			}
		}

		/// <seealso cref="ITokenStream.Peek"/>
		public IMToken Peek() {
			if (!HasToken) {
				throw new InvalidOperationException ("Peek after EOI");
			}
			if (m_cur == null) {
				// Reading the token already moves m_idx, so after Peek the CurrentLine and
				// CurrentColumn values lie past the peeked token.
				m_cur = ReadToken ();
			}

			return m_cur;
		}
		
		/// <seealso cref="ITokenStream.Consume"/>
		public void Consume() {
			if (!HasToken) {
				throw new InvalidOperationException ("Peek after EOI");
			}
			if (m_cur == null) {
				// Without a prior Peek the token is read and dropped only to advance the index; a
				// cached token was already read, so clearing the cache is enough.
				ReadToken();  // we need to read the token so we move the m_idx pointer
				// but we do not need to cache it
			} else {
				m_cur = null;
			}
		}
		
		/// <seealso cref="ITokenStream.CurrentLine"/>
		public int CurrentLine
		{
			get { return m_iLine; }
		}

		/// <seealso cref="ITokenStream.CurrentColumn"/>
		public int CurrentColumn
		{
			get { return (m_idx-m_idxCurLineStart); }
		}
		
		#endregion // public ITokenStream

		/// <returns>
		/// The current input text.
		/// </returns>
		/// <seealso cref="NextInputLine"/>
		public string InputText
		{
			get { return m_stIn;}
		}
		
		/// <summary>
		/// Advances to next input line.
		/// </summary>
		/// <remarks>Replaces the current input by the given line and continues scanning
		/// in the state reached after the previous line.</remarks>
		/// <exception cref="T:System.InvalidOperationException">If the scanner is not operating in single-line
		/// mode or if the last token is not completely read yet.</exception>
		public void NextInputLine (string stLine) {
			if (stLine == null) {
				throw new ArgumentNullException("InputLine");
			}

			if (!m_bSingleLineMode) {
				throw new InvalidOperationException ("InputLine only possible in single line mode");
			}
			// The previous line, including its EOI token, must be fully consumed first.
			if (HasToken) {
				throw new InvalidOperationException ("InputLine only possible when the last line is completely read");
			}
			m_idx = 0;
			if (m_stIn != null)
				m_iLine++; // increment the line counter by one
			// the first line does not increment the counter
			m_idxCurLineStart = 0;
			m_stIn = stLine;
			if (m_state == State.EOI) {
				m_state = State.REG;
			}
		}

		/// <returns>The next token.</returns>
		private IMToken ReadToken() {
			IMToken tt = null;

			if (m_state == State.EOI) {
				throw new InvalidOperationException ("End of input");
			} else if (m_idx == m_stIn.Length) {
				// the input string has been consumed
				// no more tokens to be read, 
				// so we switch to the next position in the state machine
				m_state = State.EOI;
				// Empty input yields exactly one zero-length EOI token; it stays cached, so
				// HasToken is true until it is consumed.
				return new MToken(ST.EOI, new TokPos(m_idx, CurrentLine, CurrentColumn, 0));
			} else {
				switch (m_subState) {
				case SubState.REG:
					tt = ScanRegToken(); break;
				case SubState.COMMENT:
					tt = ContinueMultiLineComment (m_idx, this.CurrentColumn); break;
				case SubState.STRING:
					tt = ContinueStringLiteral (m_idx, this.CurrentColumn, false); break;
				case SubState.WSTRING:
					tt = ContinueStringLiteral (m_idx, this.CurrentColumn, true); break;
				default:
					throw new Exception ("Internal error");
				}
			}

			return tt;
		}

		private IMToken ScanRegToken()
		{
			char ch = m_stIn[m_idx];
			if (ScanH.IsAlpha(ch) || ch == '_') {
				return ScanIdKwTypedLit();
			}

			// The comment openers are tested before IsOpChar, so they win even if '/' or '(' count
			// as operator characters.
			if (ch == '/' && m_idx+1 != m_stIn.Length && m_stIn[m_idx+1] == '/') {
				return ScanSingleLineComment();
			}

			if (ch == '(' && m_idx+1 != m_stIn.Length && m_stIn[m_idx+1] == '*') {
				return ScanMultiLineComment();
			}

			if (ScanH.IsOpChar(ch)) {
				return ScanOperator();
			}

			if (ScanH.IsDigit(ch)) {
				return ScanUntypedNumericLit();
			}

			if (ScanH.IsWhitespace(ch)) {
				return ScanWS();
			}

			if (ch == '\r' || ch == '\n') {
				return ScanEOL();
			}

			if (ch == ';') {
				++m_idx;
				return new MToken(ST.SEMICOLON, new TokPos(m_idx-1, CurrentLine, this.CurrentColumn-1, 1));
			}

			if (ch == '\'') {
				return ScanStringLiteral(false);
			}

			if (ch == '"') {
				return ScanStringLiteral(true);
			}

			// An unknown character becomes a one-character error token and scanning goes on after
			// it.
			string stErr = string.Format(Strings.Err_Scan_UnexpectedChar_1, m_stIn[m_idx]);
			++m_idx;
			return TokH.Error(stErr, this.m_idx-1, this.CurrentLine, this.CurrentColumn-1, 1);
		}

		private IMToken ScanOperator()
		{
			int idxStart = m_idx;
			int iColStart = this.CurrentColumn;
			// A whole run of operator characters becomes one token, such as "||";
			// TokenOperatorSeparator splits it later.
			while (m_idx != m_stIn.Length && ScanH.IsOpChar(m_stIn[m_idx])) {
				++m_idx;
			}
			int iLength = m_idx-idxStart;

			return new MTokenOp(new TokPos(idxStart, CurrentLine, iColStart, iLength), m_stIn);
		}

		private IMToken ScanSingleLineComment()
		{
			int	idxStart = m_idx;
			int iColStart = this.CurrentColumn;
			int iCommentStartLine = this.CurrentLine;
			m_idx+=2;
			bool bFinished = false;

			while (!bFinished && m_idx != m_stIn.Length) {
				char ch = m_stIn[m_idx];
				if (ch == '\n' || ch == '\r') {
					// The line break is taken into the comment token, so no separate EOL token
					// follows, and the token keeps its start line.
					ReadEOL();
					bFinished = true;
				}
				else {
					++m_idx;
				}
			}

			int iLength = m_idx-idxStart;
			return new MTokenComment(new TokPos(idxStart, iCommentStartLine, iColStart, iLength), m_stIn, EMTokenType.COMMENT);
		}

		private IMToken ScanWS()
		{
			int idxStart = m_idx;
			while (m_idx != m_stIn.Length && ScanH.IsWhitespace(m_stIn[m_idx])) {
				++m_idx;
			}
			int iLength = m_idx-idxStart;

			// The column is taken after advancing, so the length is subtracted: three blanks from
			// column 4 leave the index at column 7 and report column 4.
			return new MToken(ST.WHITESPACE, new TokPos(idxStart, CurrentLine, CurrentColumn-iLength, iLength));
		}

		private IMToken ScanEOL()
		{
			// Line and column are captured first because ReadEOL moves to the next line; "\r\n"
			// gives one EOL token of length 2.
			int iLine = CurrentLine;
			int iCol = CurrentColumn;
			int idxStart = m_idx;
			ReadEOL();

			return new MToken(ST.EOL, new TokPos(idxStart, iLine, iCol, m_idx-idxStart));
		}

		private IMToken ScanUntypedNumericLit()
		{
			char ch = m_stIn[m_idx];
			int idxOrigStart = m_idx;
			int iColStart = this.CurrentColumn;

			// becomes the token length for the time-being, will be updated after
			// the scanning
			int idxEnd = m_idx;
			// This only collects a candidate span of hex digits, '#' and '.', such as "16#FF" or
			// "3.14"; the IEC scanner decides the real token.
			while (idxEnd != m_stIn.Length && 
				(ScanH.IsHexDigit(ch) || ch == '#' || ch == '.')) {
				++ idxEnd;
				if (idxEnd != m_stIn.Length) {
					ch = m_stIn[idxEnd];
				}
			} 
			int iLength = idxEnd-idxOrigStart;

			IMToken tt = ScanWithIECScanner (idxOrigStart, this.CurrentLine, iColStart, iLength);
			// The index moves by the length of the token the IEC scanner returned, which can be
			// shorter than the candidate span.
			m_idx += tt.Pos.Length;
			return tt;
		}

		private IMToken ScanIdKwTypedLit()
		{
			char ch = m_stIn[m_idx];
			// keep the original start index for future reference
			int idxOrigStart = m_idx;  
			// becomes the token length for the time-being, will be updated after
			// the scanning
			int idxEnd = m_idx;
			int iColStart = this.CurrentColumn;

			while (idxEnd != m_stIn.Length && (ScanH.IsAlpha(ch) || ch == '_'  || ScanH.IsDigit(ch))) {
				++ idxEnd;
				if (idxEnd != m_stIn.Length) {
					ch = m_stIn[idxEnd];
				}
			} 

			// this should be a typed literal
			if (idxEnd != m_stIn.Length && ch == '#')
			{
				// A '#' after a name starts a typed literal such as "INT#5"; the span runs to a
				// blank or line break and can include a following ';'. Only the IEC token's length
				// is consumed.
				++ idxEnd;
				// keep reading until you encounter an empty space
				// or a new line
				// any exception will be handled by the IEC scanner
				while (idxEnd != m_stIn.Length && 
					   (m_stIn[idxEnd] != ' ' && m_stIn[idxEnd] != '\t'
					   && m_stIn[idxEnd] != '\r' && m_stIn[idxEnd] != '\n')
					  )
				{
					++ idxEnd;
				}
				int iLength = idxEnd - idxOrigStart;
				IMToken tt = ScanWithIECScanner (idxOrigStart, this.CurrentLine, iColStart, iLength);
				m_idx += tt.Pos.Length;
				return tt;
			}

			int iMDeclLength = idxEnd - idxOrigStart;
			// this is an MDecl token
			ITokPos pos = new TokPos(idxOrigStart, this.CurrentLine, iColStart, 
			                         iMDeclLength); 
			// get the substring 
			string stVal	= m_stIn.Substring(idxOrigStart, iMDeclLength);

			// modify offset in main text stream
			m_idx = idxEnd;

			EMTokenType ttKW;
			// check if it's a known keyword (i.e module or sec)
			if (LookupKeyword(stVal, out ttKW)) {
				return new MToken(ttKW, pos);
			}
			
			// check if it's the true or false keyword
			string stUpper = stVal.ToUpperInvariant();
			if (stUpper == "TRUE")
			{
				return new MTokenLit(pos, TypeClass.Bool, stVal, true);
			}
			if (stUpper == "FALSE")
			{
				return new MTokenLit(pos, TypeClass.Bool, stVal, false);
			}
			
			// error case
			if (stUpper.Contains("__")) {
				return new MTokenError(Strings.Err_Scan_DoubleUnderscore, pos);
			}

			return new MTokenId(pos, m_stIn);
		}

		private IMToken ScanWithIECScanner (int idxStart, int iLine, int iColStart, int iMaxLen)
		{
			// Call the scanner - reset it first with the remaining line string
			m_scanner.Initialize(m_stIn.Substring(idxStart, iMaxLen));
			IST st;
			m_scanner.GetNext(out st);
			IMToken tt = TokH.ConvertToken(m_scanner, idxStart, iLine, iColStart, st);
			return tt;
		}

		private bool LookupKeyword(string stId, out EMTokenType ttKW)
		{
			return m_keywords.TryGetValue(stId, out ttKW);
		}

		private IMToken ScanMultiLineComment()
		{
			m_idx += 2;
			m_subState		= SubState.COMMENT;
			// The opener is already skipped, so "(*)" does not close the comment.
			m_iCommentDepth = 1;
			
			return ContinueMultiLineComment (m_idx-2, this.CurrentColumn-2);
		}
		
		private IMToken ContinueMultiLineComment (int idxStart, int iStartCol)
		{
			int iStartLine = this.CurrentLine;
			
			// Comments nest, so "(* a (* b *) c *)" is one comment. Line breaks go through ReadEOL
			// so that line counting stays right.
			while (m_idx < m_stIn.Length && m_iCommentDepth>0) {				
				switch (m_stIn[m_idx]) {
					case '(':
						if (m_idx+1 != m_stIn.Length && m_stIn[m_idx+1] == '*') {
							++m_iCommentDepth;
							m_idx+=2;
						}
						else {
							++m_idx;
						}
						break;
						
					case '*':
						if (m_idx+1 != m_stIn.Length && m_stIn[m_idx+1] == ')') {
							--m_iCommentDepth;
							m_idx+=2;
						}
						else {
							++m_idx;
						}
						break;
					case '\r':
					case '\n':
						ReadEOL();
						break;
						
					default:
						++m_idx;
						break;
				}
			}

			int iLength = m_idx-idxStart;
			ITokPos pos = new TokPos(idxStart, iStartLine, iStartCol, iLength);

			if (m_iCommentDepth == 0) {
				m_subState = SubState.REG;
				return new MTokenComment(pos, m_stIn, EMTokenType.COMMENT);
			}
			else {
				// An unclosed comment keeps sub-state COMMENT and its depth, so the next line
				// resumes inside it.
				if (m_bSingleLineMode) {
					return new MTokenComment(pos, m_stIn, EMTokenType.CONTINUEDCOMMENT);
				}
				else {
					return TokH.Error(Strings.Err_Scan_EOIInComment, pos);
				}
			}
		}

		private IMToken ScanStringLiteral(bool bWString)
		{
			++m_idx; // skip the first ' or "
			// A single quote gives STRING and a double quote gives WSTRING; the other quote
			// character is ordinary text inside.
			m_subState = bWString ? SubState.WSTRING : SubState.STRING;
			return ContinueStringLiteral (m_idx - 1, this.CurrentColumn-1, bWString);
		}

		private IMToken ContinueStringLiteral(int idxStart, int iStartCol, bool bWString)
		{
			// GetNext called in STRING state, but maybe the line was just consumed 
			// in last NextInputLine, so do need to checking again
			StringBuilder builder = new StringBuilder();
			int iStartLine = this.CurrentLine;

			bool bClosingQuote = false, bEscInvalid = false;
			while (m_idx < m_stIn.Length && !bClosingQuote && !bEscInvalid) {
				char ch = m_stIn[m_idx];
				switch (ch) {
					case '\r':
					case '\n':
						int iStart = this.m_idx;
						ReadEOL();
						// Line breaks inside a literal stay in its value as they are written.
						builder.Append(m_stIn.Substring(iStart, m_idx-iStart));
						break;
					case '$':
						// read the escape sequence
						bEscInvalid = !ReadEscapeSequence(bWString, out ch);
						if (bEscInvalid) {
							// With the flag set, the loop stops here; the error token covers the
							// text up to and including the bad escape.
							continue;
						}
						// take the result from the escape sequence
						builder.Append(ch);
						break;
					case '\'':
						if (!bWString)
							bClosingQuote = true;
						else
							builder.Append(m_stIn[m_idx]);
						++m_idx;
						break;
					case '"':
						if (bWString)
							bClosingQuote = true;
						else
							builder.Append(m_stIn[m_idx]);
						++m_idx;
						break;
					case '#':
					default:
						builder.Append(m_stIn[m_idx]);
						++m_idx;
						break;
				}
			}
			
			int iLength = m_idx-idxStart;
			ITokPos pos = new TokPos(idxStart, iStartLine, iStartCol, iLength);
			TypeClass ett = bWString ? TypeClass.WString : TypeClass.String;
			if (bEscInvalid) {
				// invalid escape sequence
				this.m_subState = SubState.REG;
				return TokH.Error(Strings.Err_Scan_InvalidEscapeSequence, pos);
			}

			if (bClosingQuote) {
				m_subState = SubState.REG;
				// The token text includes the quotes; the value holds the unescaped characters
				// without them.
				return new MTokenLit(pos, ett, m_stIn.Substring(pos.StartOffset, pos.Length), builder.ToString());
			}
			else {
				if (m_bSingleLineMode) {
					// The sub-state stays STRING or WSTRING, so the next line continues the
					// literal with a fresh value holding only that line's part.
					return new MTokenLit(pos, ett, m_stIn.Substring(pos.StartOffset, pos.Length), builder.ToString());		// multi-part-literal token, see there
				}
				m_subState = SubState.REG;
				return TokH.Error(Strings.Err_Scan_EOIInStringLiteral, pos);
			}
		}

		// precondition: m_stIn[m_idx] points to the '$' character
		private bool ReadEscapeSequence(bool bWString, out char c)
		{
			c = '$';
			++m_idx;
			if (m_idx == m_stIn.Length) {
				return false;
			}

			// Escape letters are case-insensitive: $L and $N give a newline, $R a carriage return,
			// $P a form feed, and $T a tab.
			switch (char.ToUpperInvariant(m_stIn[m_idx])) {
				case '$':
					c = '$';
					{++m_idx;return true;}
				case 'L':
				case 'N':
					c = '\n'; 
					{++m_idx;return true;}
				case 'R':
					c = '\r'; 
					{++m_idx;return true;}
				case 'P':
					c = '\f'; 
					{++m_idx;return true;}
				case 'T':
					c = '\t'; 
					{++m_idx;return true;}
				case '\'':
					c = '\''; 
					{++m_idx;return true;}
				case '"':
					c = '"'; 
					{++m_idx;return true;}

				default: {
					// read 2 or 4 bytes depending on whether it is a WSTRING or a STRING literal
					int nBytesToRead = bWString ? 4 : 2;
					if (m_idx+nBytesToRead > m_stIn.Length) {
						return false;
					}
					
					string stHex = m_stIn.Substring(m_idx, nBytesToRead);
					int val;
					bool bOk = int.TryParse(stHex, 
					                        System.Globalization.NumberStyles.HexNumber, 
					                        System.Globalization.NumberFormatInfo.InvariantInfo, out val);
					
					// The digits are consumed even when parsing fails, so the error token spans
					// them.
					m_idx+=nBytesToRead;
					if (!bOk) {
						return false;
					}
					
					c = (char)val;
					
					return true;
				}
			}	// switch
		}
		
		/// <summary>
		/// "\r\n", a lone '\r' and a lone '\n' each count as one line break. Any other character is
		/// left unconsumed, so callers must call this only on '\r' or '\n'.
		/// </summary>
		private void ReadEOL() {
			char chOther = m_stIn[m_idx];
			char ch = chOther;
			switch (ch) {
				case '\r':
					if (m_idx+1 != m_stIn.Length && m_stIn[m_idx+1] == '\n') {
						m_idx += 2;
					}
					else {
						++m_idx;
					}
					++m_iLine;
					m_idxCurLineStart = m_idx;
					break;
					
				case '\n':
					++m_idx;
					++m_iLine;
					m_idxCurLineStart = m_idx;
					break;
					
				default:
					break;
			}
		}

		/// <summary>
		/// Taken after a line is scanned and passed to CreateSingleLineScanner for the next line;
		/// the line counter and index are not part of it.
		/// </summary>
		public SingleState GetState()
		{
			return new SingleState((int)m_subState, m_iCommentDepth);
		}

		public void SetState(SingleState s)
		{
			m_subState			= (SubState)s.SubState;
			m_iCommentDepth		= s.CommentDepth;
		}

		public static IDictionary<string, ST> DefaultKeywords()
		{
			// A new case-insensitive dictionary on each call, so "module" and "Module" both give
			// MSTART and callers may change their copy.
			return new Dictionary <string, ST> (StringComparer.InvariantCultureIgnoreCase)
			{
				{"MODULE",			ST.MSTART},
				{"SEC", 			ST.SEC},
				{"END_SEC",  		ST.SEC_END},
				{"IMPORTS", 		ST.IMPORTS},
				{"IMPLEMENTED_BY",	ST.IMPLEMENTED_BY}
			};
		}

		/// <summary>
		/// Creates an MDecl scanner used for the scanning a single MDecl line. Parsing MDecl for 
		/// syntax highlighting still has to take multiline tokens into account, and thus the scanner
		/// gets a state.
		/// </summary>
		/// <param name="s">State of the scanner after the previous line.</param>
		/// <param name="stLine">Line to be scanned by this one.</param>
		/// <returns>A scanner ready to scan a single MDecl line.</returns>
		internal static MDeclScanner CreateSingleLineScanner(SingleState s, string stLine)
		{
			IScanner sc = LanguageModelMgr.CreateScanner("", false, false, false, false);
			MDeclScanner scanner = new MDeclScanner(sc, MDeclScanner.DefaultKeywords());
			// The state is set before NextInputLine; a fresh scanner has no token, so
			// NextInputLine's HasToken check passes. CurrentLine is 0 for this line.
			scanner.SetState(s);
			scanner.NextInputLine(stLine);
			return scanner;
		}

		internal static MDeclScanner CreateScanner(string stContent)
		{
			IScanner sc = LanguageModelMgr.CreateScanner("", false, false, false, false);
			MDeclScanner scanner = new MDeclScanner(sc, MDeclScanner.DefaultKeywords(), stContent);
			return scanner;
		}
	}
}
