using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using static PELTELOR.ElreVia.Core.SystemInstances;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Filters the token stream by removing whitespaces, line ends and comments.
	/// </summary>
	public class TokenFilter : ITokenStream
	{
		/// <summary>
		/// Wraps a stream and skips whitespace, EOL and COMMENT tokens; CONTINUEDCOMMENT and EOI
		/// still pass through.
		/// </summary>
		private ITokenStream m_s;
		private IMTokenComment m_CommentToken;

		/// <summary>
		/// Stream constructor.
		/// </summary>
		/// <param name="s">Underlying input stream.</param>
		public TokenFilter (ITokenStream s)
		{
			if (s == null) {
				throw new ArgumentNullException("TokenFilter");
			}

			m_s = s;

			ClearComment();
			// Skipping starts in the constructor, so the first Peek already sees a significant
			// token.
			StepForward();
		}

		/// <returns>true if the parameter token needs to be scanned past.</returns>
		private static bool Filter (EMTokenType tt)
		{
			return tt == EMTokenType.WHITESPACE ||
				tt == EMTokenType.EOL ||
				tt == EMTokenType.COMMENT;
		}

		#region Implementation of ITokenStream
		
		/// <seealso cref="ITokenStream.HasToken"/>
		public bool HasToken {
			get {
				return m_s.HasToken;
			}
		}

		/// <seealso cref="ITokenStream.Peek"/>
		public IMToken Peek() {
			return m_s.Peek();
		}
		
		/// <seealso cref="ITokenStream.Consume"/>
		public void Consume()
		{
			// Clearing first means CommentBeforeCurrentToken reports only comments between the
			// previous and the current token.
			ClearComment();
			m_s.Consume();
			StepForward();
		}

		private void ClearComment()
		{
			m_CommentToken = null;
		}

		private void AccountForComment (IMToken tok)
		{
			if (tok.TokenType == EMTokenType.COMMENT) {
				m_CommentToken = tok as IMTokenComment;
			}
		}

		// skip input until there is a token that is not to be filtered. good tokens are not skipped
		private void StepForward()
		{
			while (m_s.HasToken && Filter((m_s.Peek() as IMToken).TokenType)) {
				// m_CommentToken is replaced whenever a comment is skipped
				AccountForComment(m_s.Peek());
				m_s.Consume();
			}
		}
		/// <seealso cref="ITokenStream.CurrentLine"/>
		public int CurrentLine {
			get { return m_s.CurrentLine; }
		}

		/// <seealso cref="ITokenStream.CurrentColumn"/>
		public int CurrentColumn {
			get { return m_s.CurrentColumn; }
		}

		#endregion // public ITokenStream

		/// <returns>The last comment skipped before the current token, or null if no
		/// comment was skipped since the last Consume()</returns>
		public IMTokenComment CommentBeforeCurrentToken {
			get {return m_CommentToken;}
		}
	}

	/// <summary>
	/// This class "splits" the operator tokens acting like this:
	/// a part token between || will become:
	/// 1st call to Peek() returns the first '|'
	/// 2nd call to Peek() returns the second '|'
	/// after the 2nd Consume() call we advance to Peek() the next token to come after the '||'.
	/// </summary>
	public class TokenOperatorSeparator : ITokenStream
	{
		private ITokenStream m_s;
		// so that we can keep track of the '|' chars - to be incremented when a Consume() is called
		private int m_currentIndex;		
		// so that we can make sure we're reading the same operator when all characters of 
		// the operators are read
		private MTokenOp m_currentToken;

		public TokenOperatorSeparator (ITokenStream s) { 
			m_s = s;
			m_currentIndex = 0;
			m_currentToken = null;
		}

		#region implementation of ITokenStream

		public bool HasToken {
			get { return m_s.HasToken; }
		}
		
		/// <summary>
		/// A multi-character operator is handed out one character at a time: "||" at column 5 gives
		/// '|' at column 5, then after Consume '|' at column 6.
		/// </summary>
		public IMToken Peek() {
			// if the underlying stream contains the token we want
			IMToken tok = m_s.Peek();
			if (m_currentToken == null && tok is IMTokenOp && 
				((tok as IMTokenOp).Operator.Length > 1) && tok != m_currentToken)
			{
				// store this token to act with it
				m_currentToken = (tok as MTokenOp);
				m_currentIndex = 0;
			}
			
			if (m_currentToken != null) 
			{
				// we return a new token, with the right information
				TokPos pos = new TokPos(m_currentToken.Pos.StartOffset + m_currentIndex, 
				                        m_currentToken.Pos.Line, m_currentToken.Pos.Column + m_currentIndex, 
				                        1);
				// Each call builds a new token object, so two Peek results for the same character
				// are different references.
				MTokenOp newOp = new MTokenOp(pos, m_currentToken.WholeString);
				return newOp;
			}
			
			return m_s.Peek();
		}
		
		public void Consume() {
			if (m_currentToken != null) 
			{
				m_currentIndex++;
				// The underlying stream is advanced only after the last character, so its position
				// stays on the whole operator until then.
				if (m_currentIndex >= m_currentToken.Operator.Length) 
				{
					// if all the characters of the operator are consumed, 
					// let's go further
					m_s.Consume();
					// forget about the current token
					m_currentToken = null;
				}
			}
			else
				m_s.Consume();
		}
		public int CurrentLine {
			get { return m_s.CurrentLine; }
		}
		public int CurrentColumn {
			get {
				if (m_currentToken != null) 
					return m_s.CurrentColumn + m_currentIndex;

				return m_s.CurrentColumn;
			}
		}

		#endregion // implementation of ITokenStream		
	}

}
