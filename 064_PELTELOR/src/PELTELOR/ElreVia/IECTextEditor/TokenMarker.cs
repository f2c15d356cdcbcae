using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using Token = PELTELOR.ElreVia.Controls.Controls.Token;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.IECTextEditor
{
	//------------------------------------------------------------------------
	internal class TokenMarker : AbstractTokenMarker
	{
        /// <summary>
        /// Owning editor; it supplies the settings read here (AutoIndent, IndentSize, the
        /// IntelliSense switches), inline monitoring, and the lookups for items and quick tips. The
        /// constructor rejects null, so instance methods use it without checks.
        /// </summary>
        private AbstractIECTextEditorBase _textEditor;

		/// <summary>
		/// Optional hook that BeforeUserInput consults first; a true result from it ends that
		/// method's handling of the typed character.
		/// </summary>
		private UserInputCallback _userInputCallback;
        /// <summary>
        /// Anchored with $, so it matches only an identifier at the very end of the text.
        /// FindIntellisenseItems removes that trailing word so the predictor sees only what
        /// precedes the word being typed, e.g. "x : BO" becomes "x : ".
        /// </summary>
        const string identifierRegex = @"[_a-zA-Z][_a-zA-Z0-9]*$";

		/// <summary>
		/// Shared by all instances; its fold level for a line is used as that line's indent width
		/// in characters.
		/// </summary>
		private static IFoldHandler s_indentFoldHandler;
		/// <summary>
		/// Keyword completion items, appended to the editor's items only when no instance path
		/// applies.
		/// </summary>
		private static IntelliSenseItem[] s_insiKeywords;
        /// <summary>
        /// Case-insensitive set queried by IsPragmaKeyword.
        /// </summary>
        private static HashSet<string> s_pragmaKeywords;

        /// <summary>
        /// Created per instance and may be null; in that case declaration editors use the standard
        /// completion path as well.
        /// </summary>
        private IInputAssistantItemPredictorFactory _declPartPredictorFactory = APEnvironment.TryCreateDeclarationPartItemPredictorFactory();

		//--------------------------------------------------------------------
        public TokenMarker(AbstractIECTextEditorBase textEditor)
        {
            // The editor reference is required because every indent, IntelliSense and quick-tip
            // decision reads its settings.
            if (textEditor == null)
            {
                throw new ArgumentNullException("textEditor");
            }

            _textEditor = textEditor;
        }

		//--------------------------------------------------------------------
		static TokenMarker()
		{
			// Runs once before first use, so the keyword arrays are ready for every instance.
			s_indentFoldHandler = new IndentFoldHandler();
			s_insiKeywords = null;
            s_pragmaKeywords = null;

			// The scanner is created over an empty source and is used only to query its keyword,
			// operator and data-type tables.
			IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner( "", false, false, false, false );
			Operator[] opers1 = scanner.GetKeywords( IECLanguage.IL );
			Operator[] opers2 = scanner.GetKeywords( IECLanguage.ST );
			Operator[] opers3 = scanner.GetOperators( IECLanguage.ST );
			Operator[] opers5 = scanner.GetDataTypes();
			string[] conversion = scanner.GetConversionOperators();
			// Capacity is the sum of every source list plus two for TRUE and FALSE; operators that
			// get filtered out only leave spare capacity.
			ArrayList arr = new ArrayList( opers1.Length + opers2.Length + opers3.Length + opers5.Length + conversion.Length + 2 );

			// One icon shared by every keyword item.
			Icon iconKeyword = APEnvironment.Engine.ResourceManager.GetIcon( typeof( TokenMarker ), "PELTELOR.ElreVia.IECTextEditor.Resources.KeywordSmall.ico" );

			for( int i = 0; i < opers1.Length; i++ )
				arr.Add( new IntelliSenseItem( iconKeyword, scanner.GetOperatorText( opers1[i] ), "" ) );
			for( int i = 0; i < opers2.Length; i++ )
				arr.Add( new IntelliSenseItem( iconKeyword, scanner.GetOperatorText( opers2[i] ), "" ) );
			for( int i = 0; i < opers5.Length; i++ )
				arr.Add( new IntelliSenseItem( iconKeyword, scanner.GetOperatorText( opers5[i] ), "" ) );

			for( int i = 0; i < conversion.Length; i++ )
				arr.Add( new IntelliSenseItem( iconKeyword, conversion[i], "" ) );
			// Only operators spelled entirely with letters become completion items; for example an
			// operator text "AND" would pass, while ":=" fails at its first character.
			for( int i = 0; i < opers3.Length; i++ )
			{
				bool bOnlyChars = true;
				string stOp = scanner.GetOperatorText( opers3[i] );
				for( int j = 0; j < stOp.Length; j++ )
				{
					if( !Char.IsLetter( stOp[j] ) )
					{
						bOnlyChars = false;
						break;
					}
				}
				if( bOnlyChars )
					arr.Add( new IntelliSenseItem( iconKeyword, stOp, "" ) );
			}

			// TRUE and FALSE are added by hand and do not come from the scanner tables.
			arr.Add( new IntelliSenseItem( iconKeyword, "TRUE", "" ) );
			arr.Add( new IntelliSenseItem( iconKeyword, "FALSE", "" ) );

			// Copied into a typed array so FindIntellisenseItems can append it with a single
			// CopyTo.
			s_insiKeywords = new IntelliSenseItem[arr.Count];
			arr.CopyTo( s_insiKeywords, 0 );

            // OrdinalIgnoreCase makes "or" and "OR" the same entry, so the upper-case entries
            // below behave like the others.
            s_pragmaKeywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            s_pragmaKeywords.Add("flow");
            s_pragmaKeywords.Add("noflow");
            s_pragmaKeywords.Add("bp");
            s_pragmaKeywords.Add("nobp");
            s_pragmaKeywords.Add("bp2");
            s_pragmaKeywords.Add("nobp2");
            s_pragmaKeywords.Add("p");
            s_pragmaKeywords.Add("bpdef");
            s_pragmaKeywords.Add("succ");
            s_pragmaKeywords.Add("error");
            s_pragmaKeywords.Add("fatalerror");
            s_pragmaKeywords.Add("warning");
            s_pragmaKeywords.Add("info");
            s_pragmaKeywords.Add("text");
            s_pragmaKeywords.Add("attribute");
            s_pragmaKeywords.Add("define");
            s_pragmaKeywords.Add("undefine");
            s_pragmaKeywords.Add("include");
            s_pragmaKeywords.Add("defined");
            s_pragmaKeywords.Add("variable");
            s_pragmaKeywords.Add("type");
            s_pragmaKeywords.Add("task");
            s_pragmaKeywords.Add("xref");
            s_pragmaKeywords.Add("resource");
            s_pragmaKeywords.Add("implicit");
            s_pragmaKeywords.Add("allowpaths");
            s_pragmaKeywords.Add("messageguid");
            s_pragmaKeywords.Add("on");
            s_pragmaKeywords.Add("off");
            s_pragmaKeywords.Add("from");
            s_pragmaKeywords.Add("pou");
            s_pragmaKeywords.Add("hastype");
            s_pragmaKeywords.Add("hasattribute");
            s_pragmaKeywords.Add("assert");
            s_pragmaKeywords.Add("hasvalue");
            s_pragmaKeywords.Add("hasconstantvalue");
            s_pragmaKeywords.Add("OR");
            s_pragmaKeywords.Add("AND");
            s_pragmaKeywords.Add("NOT");
            s_pragmaKeywords.Add("show_compile");
            s_pragmaKeywords.Add("show_precompile");
            s_pragmaKeywords.Add("isenumtype");
            s_pragmaKeywords.Add("disable");
            s_pragmaKeywords.Add("restore");
        }

		//------------------------------------------------------------------------
		public override int GetIndentForLine( SynEdControl control, int nLine )
		{
			// Returns the indent width in characters for a new line nLine, based on line nLine -
			// 1.
			if( control == null )
			{
				throw new ArgumentNullException( "control" );
			}

            // None gives no indent; Block copies the previous line's fold level; smart mode (and
            // any other value) adds one IndentSize when the previous line leaves a block open.
            switch (_textEditor.AutoIndent)
            {
                case PELTELOR.ElreVia.IECTextEditor.AutoIndent.None:
                    return 0;
                case PELTELOR.ElreVia.IECTextEditor.AutoIndent.Block:
                    if (nLine > 0)
                    {
                        // Block mode ignores the previous line's content and uses only its fold
                        // level.
                        return s_indentFoldHandler.GetFoldLevel(control.Buffer, nLine - 1);
                    }
                    return 0;
                case PELTELOR.ElreVia.IECTextEditor.AutoIndent.SmartWithCodeCompletion:
                default:
                    if (nLine > 0)
                    {
                        // The scan starts at the token under the last character of the previous
                        // line; Math.Max keeps the offset at zero for an empty line.
                        int nCurrentLine = nLine - 1;
						int nLineOffset = Math.Max( 0, control.Buffer.GetLineLength( nCurrentLine ) - 1 );
						Token token		= control.GetToken( nCurrentLine, nLineOffset );


                        int indentCounter = 0;
				        // Walks the previous line right to left. A closing block keyword (backward
				        // nodes only) lowers the counter and an opening one raises it, so an
				        // opener already closed later on the same line cancels out: a closer seen
				        // first gives -1, its opener then gives 0, and the scan goes on.
				        while( token != null )
				        {
							int nOffset = control.Buffer.GetLineStartOffset( nCurrentLine ) + token.Offset;
							string stToken = control.Buffer.GetText( nOffset, token.Length );

							BracketNode bracketNode = BracketNode.Get( token.Id, stToken );
							if( bracketNode != null && bracketNode.IsBlock )
							{
								if( bracketNode.ForwardNodes != null && bracketNode.ForwardNodes.Length > 0 )
								{
									indentCounter++;
									// Reached after the increment, so the scan stops at the first
									// opener that is not balanced by a closer to its right.
									if( indentCounter > 0 )
										break;
								}
								else if( bracketNode.BackwardNodes != null && bracketNode.BackwardNodes.Length > 0 )
								{
									indentCounter--;
								}
							}

							token = GetNextToken( control, token, ref nCurrentLine, false );
							// GetNextToken moves to an earlier line once the previous line is
							// exhausted; leaving that line ends the scan, so only one line is
							// inspected.
							if( nCurrentLine != nLine - 1 )
								break;
						}

						// Example: previous fold level 4, IndentSize 4 and a line ending in an
						// unbalanced opener gives 8; without an open block it stays 4.
						int actIndent = s_indentFoldHandler.GetFoldLevel( control.Buffer, nLine - 1 );
						if( indentCounter > 0 )
						{
							actIndent += _textEditor.IndentSize;
						}

						return actIndent;
                    }
                    return 0;
            }
		}

		//------------------------------------------------------------------------
		public override void FindMatchingBracket(SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow,
			out int nBracketOffset, out int nBracketLength )
		{
			if( control == null )
			{
				throw new ArgumentNullException( "control" );
			}

			// -1 in both outputs means no match; callers see this whenever the method returns
			// early.
			nBracketOffset = -1;
			nBracketLength = -1;

			// The search starts from the token at the given position; a position with no token or
			// no bracket meaning ends at once.
			Token token = control.GetToken( nLine, nLineOffset );
			if( token == null )
				return;

			int nOffset = control.Buffer.GetLineStartOffset( nLine ) + token.Offset;
			string stToken = control.Buffer.GetText( nOffset, token.Length );

			BracketNode bracketNode = BracketNode.Get( token.Id, stToken );
			if( bracketNode == null )
				return;

			// An opener searches forward for one of its own forward nodes (an intermediate or
			// terminating keyword).
			if( bracketNode.ForwardNodes != null && bracketNode.ForwardNodes.Length > 0 && bracketNode.IsBlock )
			{
				int openCounter = 0;
				// The start time is taken once; with bCancelIfTooSlow the search gives up after
				// 250 ms and leaves the outputs at -1.
				long nTicks = DateTime.Now.Ticks;
				token = GetNextToken( control, token, ref nLine, true );
				while( token != null )
				{
					if( bCancelIfTooSlow )
					{
						if( ( DateTime.Now.Ticks - nTicks ) > 250 * 10000 )		// ticks belaufen sich auf 100 nanosekunden; 250 * 10,000 equals 250 ms
							return;
					}
					
					nOffset = control.Buffer.GetLineStartOffset( nLine ) + token.Offset;
					stToken = control.Buffer.GetText( nOffset, token.Length );
					
					BracketNode bracketEndNode = BracketNode.Get( token.Id, stToken );
					if( bracketEndNode != null )
					{
						// A match is accepted only at nesting depth zero, and it is tested before
						// the depth changes, so the first partner keyword at the outer level wins.
						if( openCounter == 0 && Array.IndexOf(bracketNode.ForwardNodes, (object)bracketEndNode ) >= 0 )
						{
							nBracketOffset = nOffset;
							nBracketLength = token.Length;
							break;
						}
						else if( bracketEndNode.IsBlock && ( bracketEndNode.ForwardNodes == null || bracketEndNode.ForwardNodes.Length == 0 ) )
						{
							openCounter++;
						}
						else if( bracketEndNode.IsBlock && ( bracketEndNode.BackwardNodes == null || bracketEndNode.BackwardNodes.Length == 0 ) )
						{
							openCounter--;
						}
					}

					token = GetNextToken( control, token, ref nLine, true );
				}
			}
			else if( bracketNode.BackwardNodes != null && bracketNode.BackwardNodes.Length > 0 )
			{
				// A closer or intermediate keyword searches backward for its opener.
				int closeCounter = 0;
				long nTicks = DateTime.Now.Ticks;
				token = GetNextToken( control, token, ref nLine, false );
				while( token != null )
				{
					if( bCancelIfTooSlow )
					{
						if( ( DateTime.Now.Ticks - nTicks ) > 250 * 10000 )		// ticks belaufen sich auf 100 nanosekunden; 250 * 10,000 equals 250 ms
							return;
					}
					nOffset = control.Buffer.GetLineStartOffset( nLine ) + token.Offset;
					stToken = control.Buffer.GetText( nOffset, token.Length );

					BracketNode bracketStartNode = BracketNode.Get( token.Id, stToken );
					if( bracketStartNode != null )
					{
						// The partner must itself have no backward nodes, so intermediate keywords
						// between the closer and its opener are passed over and the search lands
						// on the opener.
						if( closeCounter == 0 && Array.IndexOf(bracketNode.BackwardNodes, (object)bracketStartNode ) >= 0 
                            && (bracketStartNode.BackwardNodes==null || bracketStartNode.BackwardNodes.Length==0))
						{
							nBracketOffset = nOffset;
							nBracketLength = token.Length;
							break;
						}
						else if( bracketStartNode.IsBlock && bracketNode.IsBlock && ( bracketStartNode.ForwardNodes == null || bracketStartNode.ForwardNodes.Length == 0 ) )
						{
							closeCounter++;
						}
						else if( bracketStartNode.IsBlock && bracketNode.IsBlock && ( bracketStartNode.BackwardNodes == null || bracketStartNode.BackwardNodes.Length == 0 ) )
						{
							closeCounter--;
						}
					}
					token = GetNextToken( control, token, ref nLine, false );
				}
			}
		}

		//------------------------------------------------------------------------
		public override string AutoIndent( SynEdControl control, int nLine )
		{
			// Returns the text to insert after a line break following nLine: null when auto-indent
			// is off or nLine is negative, empty for nothing, or an indent plus the block
			// terminator.
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}

            if (_textEditor.AutoIndent == PELTELOR.ElreVia.IECTextEditor.AutoIndent.None)
            {
                return null;
            }

            if (nLine < 0)
            {
                return null;
            }

            // Scans line nLine right to left for an opener that is not closed later on the same
            // line, like GetIndentForLine does.
            int nCurrentLine = nLine;
			int nLineOffset = Math.Max( 0, control.Buffer.GetLineLength( nCurrentLine ) - 1 );
			Token token		= control.GetToken( nCurrentLine, nLineOffset );

			int nLevel = 0;
			BracketNode lastNode = null;
			while( token != null )
			{
				int nOffset = control.Buffer.GetLineStartOffset( nCurrentLine ) + token.Offset;
				string stToken = control.Buffer.GetText( nOffset, token.Length );

				BracketNode bracketNode = BracketNode.Get( token.Id, stToken );
				if( bracketNode != null && bracketNode.IsBlock )
				{
					if( bracketNode.ForwardNodes != null && bracketNode.ForwardNodes.Length > 0 )
					{
						// The first unbalanced opener becomes lastNode and ends the scan.
						nLevel++;
						if( nLevel > 0 )
						{
							lastNode = bracketNode;
							break;
						}
					}
					else if( bracketNode.BackwardNodes != null && bracketNode.BackwardNodes.Length > 0 )
					{
						nLevel--;
					}
				}
				else if (token.Id == REGION_PRAGMA)
				{
                    //line is a char substring of the pragma - correct indentation behind inner pragma
					lastNode = bracketNode;
					break;
				}

				token = GetNextToken( control, token, ref nCurrentLine, false );
				
				// As in GetIndentForLine, moving to an earlier line ends the scan.
				if( nCurrentLine != nLine )
					break;
			}

			// With no open block, or when the opener is a parenthesis, nothing is inserted.
			if( lastNode == null || lastNode.IsParenthesis )
				return String.Empty;

			#region ELSE anpassen
			// ELSE und ELSIF sonderbehandlung
			if( String.Equals( lastNode.Text, "ELSE", StringComparison.OrdinalIgnoreCase ) )
			{
				// For ELSE the scan runs backward over all earlier text, not just this line;
				// END_CASE raises the level and CASE lowers it, and a CASE met at level zero means
				// the ELSE belongs to an open CASE, so no terminator is inserted.
				nCurrentLine = nLine;
				nLineOffset = Math.Max( 0, control.Buffer.GetLineLength( nCurrentLine ) - 1 );
				token = control.GetToken( nCurrentLine, nLineOffset );
				token = GetNextToken( control, token, ref nCurrentLine, false );
				
				nLevel = 0;
				while( token != null )
				{
					int nOffset = control.Buffer.GetLineStartOffset( nCurrentLine ) + token.Offset;
					string stToken = control.Buffer.GetText( nOffset, token.Length );

					if( String.Equals( stToken, "CASE", StringComparison.OrdinalIgnoreCase ) )
					{
						if( nLevel == 0 )
						{
							return String.Empty;
						}
						else
						{
							nLevel--;
						}
					}
					else if( String.Equals( stToken, "END_CASE", StringComparison.OrdinalIgnoreCase ) )
					{
						nLevel++;
					}

					token = GetNextToken( control, token, ref nCurrentLine, false );
				}
			}
			#endregion

			#region ELSIF anpassen
			// ELSE und ELSIF sonderbehandlung
			if( String.Equals( lastNode.Text, "ELSIF", StringComparison.OrdinalIgnoreCase ) )
			{
				// Same scheme for ELSIF with IF and END_IF: an IF not balanced by an END_IF before
				// it means no terminator is inserted.
				nCurrentLine = nLine;
				nLineOffset = Math.Max( 0, control.Buffer.GetLineLength( nCurrentLine ) - 1 );
				token = control.GetToken( nCurrentLine, nLineOffset );
				token = GetNextToken( control, token, ref nCurrentLine, false );
				
				nLevel = 0;
				while( token != null )
				{
					int nOffset = control.Buffer.GetLineStartOffset( nCurrentLine ) + token.Offset;
					string stToken = control.Buffer.GetText( nOffset, token.Length );

					if( String.Equals( stToken, "IF", StringComparison.OrdinalIgnoreCase ) )
					{
						if( nLevel == 0 )
						{
							return String.Empty;
						}
						else
						{
							nLevel--;
						}
					}
					else if( String.Equals( stToken, "END_IF", StringComparison.OrdinalIgnoreCase ) )
					{
						nLevel++;
					}

					token = GetNextToken( control, token, ref nCurrentLine, false );
				}
			}
			#endregion

			#region Struct anpassen
			// Struct sonderbehandlung
			if( String.Equals( lastNode.Text, "TYPE", StringComparison.OrdinalIgnoreCase ) )
			{
				// For TYPE the scan goes forward from this line to the end of the document; a
				// STRUCT, "(" or UNION anywhere after it suppresses the terminator.
				nCurrentLine = nLine;
				nLineOffset = Math.Max( 0, control.Buffer.GetLineLength( nCurrentLine ) - 1 );
				token = control.GetToken( nCurrentLine, nLineOffset );
				
				token = GetNextToken( control, token, ref nCurrentLine, true );
				while( token != null )
				{
					int nOffset = control.Buffer.GetLineStartOffset( nCurrentLine ) + token.Offset;
					string stToken = control.Buffer.GetText( nOffset, token.Length );

					if( String.Equals( stToken, "STRUCT", StringComparison.OrdinalIgnoreCase ) ||
						String.Equals( stToken, "(", StringComparison.OrdinalIgnoreCase ) ||
						String.Equals( stToken, "UNION", StringComparison.OrdinalIgnoreCase ) )
					{
						return String.Empty;
					}

					token = GetNextToken( control, token, ref nCurrentLine, true );
				}
			}
			#endregion
            
            // The terminator is the first forward node that has no forward nodes of its own; for
            // an opener whose forward nodes are an intermediate keyword and a closer, the closer
            // is chosen.
            BracketNode endToken = null;
			if( lastNode.ForwardNodes != null )
			{
				for( int i = 0; i < lastNode.ForwardNodes.Length; i++ )
				{
					if( lastNode.ForwardNodes[i].ForwardNodes == null || lastNode.ForwardNodes[i].ForwardNodes.Length == 0 )
					{
						endToken = lastNode.ForwardNodes[i];
						break;
					}
				}
			}

			if( endToken == null )
				return String.Empty;

			#region geschachtelten Block sichern
			// Checks whether the block is already closed below: lines from nLine + 1 on are
			// compared to the fold level of nLine, and the terminator is inserted only if none is
			// found.
			token = null;
			nLine++;
			if( nLine < control.Buffer.LineCount )
			{
				token = control.GetToken( nLine, 0 );
			}
			int nStartLevel = s_indentFoldHandler.GetFoldLevel( control.Buffer, nLine - 1 );
			while( token != null )
			{
				int nActualLevel = s_indentFoldHandler.GetFoldLevel( control.Buffer, nLine );

				// A line at a lower fold level lies outside the block, so the search stops and the
				// terminator is still inserted.
				if( nActualLevel < nStartLevel )
				{
					break;
				}
				else if( nActualLevel > nStartLevel )
				{
					token = GetNextToken( control, token, ref nLine, true );
				}
				else
				{
					// At the same level, a partner keyword of the opener means the block is
					// already terminated, so nothing is inserted; another opener at that level
					// ends the search. ForwardNodes is non-null here because endToken was taken
					// from it.
					int nOffset = control.Buffer.GetLineStartOffset( nLine ) + token.Offset;
					string stToken = control.Buffer.GetText( nOffset, token.Length );
					BracketNode node = BracketNode.Get( token.Id, stToken );
					if( Array.IndexOf( lastNode.ForwardNodes, node ) >= 0 )
						return String.Empty;
					else if( node != null && node.ForwardNodes != null && node.ForwardNodes.Length > 0 )
						break;
					token = GetNextToken( control, token, ref nLine, true );
				}
			}
			#endregion

			// Only smart mode returns text: nStartLevel spaces are turned into tabs by
			// TextUtilities.SpacesToTabs using IndentSize, then the terminator keyword is
			// appended. Block mode returns String.Empty.
			if( _textEditor.AutoIndent == PELTELOR.ElreVia.IECTextEditor.AutoIndent.SmartWithCodeCompletion )
			{
				string spaces = new String( ' ', nStartLevel );
				string spacesText = TextUtilities.SpacesToTabs( spaces, _textEditor.IndentSize );
				string text = endToken.Text;
				return spacesText + text;
			}

            return String.Empty;
		}

		//------------------------------------------------------------------------
		private Token GetNextToken( SynEdControl control, Token token, ref int nLine, bool bForward )
		{
			// Steps one token forward or backward and moves to the next or previous line that has
			// a token when the current line is exhausted, updating nLine. It returns null at
			// either end of the document, with nLine then at LineCount or -1; callers compare
			// nLine with its start value to notice a change of line.
			Debug.Assert( control != null );
			Debug.Assert( token != null );

			if( bForward )
			{
				if( token.Next != null )
				{
					return token.Next;
				}

				while( ++nLine < control.Buffer.LineCount )
				{
					// Forward steps enter a new line at offset 0, its first token.
					Token tok = control.GetToken( nLine, 0 );
					if( tok != null )
					{
						return tok;
					}
				}

				return null;
			}

			if( token.Prev != null )
			{
				return token.Prev;
			}

			while( --nLine >= 0 )
			{
				// Backward steps enter a line at its last character so the last token is returned;
				// empty lines are skipped because GetToken yields null for them.
				int nLineOffset = Math.Max( 0, control.Buffer.GetLineLength( nLine ) - 1 );
				Token tok = control.GetToken( nLine, nLineOffset );

				if( tok != null )
				{
					return tok;
				}
			}
			return null;
		}

		//------------------------------------------------------------------------
		protected override void HandleToken( ITokenHandler tokenHandler, byte nId, int nLine, string stLine, 
			int nLineOffset, int nLength, Graphics graphics )
		{
			// contains space or tab?
			if( stLine.IndexOf( ' ', nLineOffset, nLength ) >= 0 || 
				stLine.IndexOf( '\t', nLineOffset, nLength ) >= 0 )
			{
				// Tokens that contain blanks are passed on one character at a time so spaces and
				// tabs get the WHITESPACE and TAB ids and the other characters keep nId; these
				// pieces get no watch box.
				for( int i = nLineOffset; i < nLineOffset + nLength; ++i )
				{
					char ch = stLine[i];
					if( ch == ' ' )
						tokenHandler.HandleToken( Token.WHITESPACE, i, 1, graphics, null );
					else if( ch == '\t' )
						tokenHandler.HandleToken( Token.TAB, i, 1, graphics, null );
					else
						tokenHandler.HandleToken( nId, i, 1, graphics, null );
				}
			}
			else if( nLength > 0 )
			{
                // Inline monitoring values are attached only when the editor's object exists in
                // the object manager; otherwise the token is handled without a watch box.
                bool bHandleInline = true;
                // make sure that tokens are not pasted in clipboard!
                IEditor editor = _textEditor as IEditor;
                if( editor != null && !APEnvironment.ObjectMgr.ExistsObject(editor.ProjectHandle, editor.ObjectGuid))
                    bHandleInline = false;

                if( bHandleInline )
                {
                    InlineMonitoring inlineMonitoring = _textEditor.InlineMonitoring;
                    ITextDocument textDocument = _textEditor.GetTextDocument(false);
                    // A watch box needs both the inline monitoring and the text document; if
                    // either is missing the token is drawn with null.
                    WatchBox wb = inlineMonitoring != null && textDocument != null ? inlineMonitoring.GetWatchBox(textDocument, nLine, nLineOffset, nLength)
                                                                                   : null;

                    tokenHandler.HandleToken(nId, nLineOffset, nLength, graphics, wb);
                }
                else
                {
                    tokenHandler.HandleToken(nId, nLineOffset, nLength, graphics, null);
                }
			}
		}

		//------------------------------------------------------------------------
		public override bool BeforeUserInput( SynEdControl syned, char ch )
		{
            // A callback that returns true takes the character; the IntelliSense handling below is
            // then skipped.
            if (_userInputCallback != null && _userInputCallback(ch))
            {
                return true;
            }

			// '#' and every character that cannot be part of an identifier close an open
			// IntelliSense list; '#' passes true and the others pass false.
			if( ch == '#' )
			{
				syned.CloseIntelliSense( true );
			}
			else if( 	!Char.IsLetterOrDigit( ch ) &&
						ch != '_' )
			{
				syned.CloseIntelliSense( false );
			}
			return false;
		}

        //------------------------------------------------------------------------
        public void SetUserInputCallback(UserInputCallback callback)
        {
            // Replaces any earlier callback; null removes it.
            _userInputCallback = callback;
        }

        #region OpenIntellisenseOnUserInput

        //------------------------------------------------------------------------
        // open intellisense on user activation (must follow that base not handled this with AfterUserInput())
        public override bool OpenIntellisenseOnUserInput(SynEdControl syned)
        {
            // deactivate intelliSense in online mode of prog editors - since debug must be continuable
            if ((_textEditor as IHasOnlineMode) != null && (_textEditor as IHasOnlineMode).OnlineState.InstancePath != null)
                return false;

            // Does nothing while a list is already open.
            if (syned.IntelliSense == null)
            {
                int intellisensePos = syned.CaretPosition;
                // intellisensePos is moved to the start of the identifier at the caret so the list
                // replaces the whole word.
                string selectedText = FindPreSelection(syned, syned.CaretPosition, out intellisensePos);
                
                IntelliSenseItem[] items = FindIntellisenseItems(syned, syned.CaretPosition);

                if (items == null || items.Length == 0)
                    return false;

                int nSelectionCount = 0;

                // Counts items whose MainText starts with the typed text, ignoring case; counting
                // stops at two because only a single match matters.
                if (selectedText.Length > 0)
                {
                    for (int i = 0; i < items.Length; i++)
                    {
                        if (String.Compare(items[i].MainText, 0, selectedText, 0, selectedText.Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            nSelectionCount++;
                            if (nSelectionCount > 1)
                                break;
                        }
                    }
                }

                syned.OpenIntelliSense(intellisensePos, items);

                if (syned.IntelliSense != null && selectedText != String.Empty)
                    syned.IntelliSense.SetSelection(selectedText, false);

                // With exactly one candidate, for example only TRUE starting with "TRU", the list
                // is opened and closed at once with false; if closing throws, false is returned.
                if (nSelectionCount == 1)
                {
                    try
                    {
                        syned.CloseIntelliSense(false);
                    }
                    catch
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        #endregion

        #region AfterUserInput

        //------------------------------------------------------------------------
		public override bool AfterUserInput( SynEdControl syned, char ch )
		{
			// With IntelliSense disabled no list or quick tip is opened.
			if (!_textEditor.EnableIntelliSense)
                return false;

			// '(' and ',' start or refresh the parameter quick tip and return true even when no
			// tip is found.
			if( ch == '(' || ch == ',' )		// Bei Funktionsaufrufen
			{
                QuickTipData data;
                int pos;
                if (GetQuickTipForPosition(syned, syned.CaretPosition, out data, out pos))
                {
                    syned.DisplayQuickTip(data, pos);
                }
                return true;
            }
            else if (ch == '.')
			{
				// After '.', members of the expression before the dot are listed at the caret,
				// preselected with any identifier already there.
				string stPreSelection = FindPreSelection( syned, syned.CaretPosition );

				IntelliSenseItem[] items = FindIntellisenseItems( syned, syned.CaretPosition );
				if( items == null )
					return false;

				syned.OpenIntelliSense( syned.CaretPosition, items );

				if( syned.IntelliSense != null && stPreSelection != String.Empty )
					syned.IntelliSense.SetSelection( stPreSelection, false );
			}
			else if( syned.IntelliSense != null && syned.IntelliSensePosition >= 0 )		// IntelliSense-Fenster offen
			{
				// While a list is open, the text typed since it opened is checked; any
				// non-identifier character closes the list with true and returns false.
				Selection selection = new RangeSelection( syned.IntelliSensePosition, syned.CaretPosition );

				string stSelectedText = syned.GetSelectedText( selection );
				for( int i = 0; i < stSelectedText.Length; ++i )
				{
					char chR = stSelectedText[i];

					if( !Char.IsLetterOrDigit( chR ) && chR != '_' )
					{
						syned.CloseIntelliSense( true );	// Anweisung wird eingefügt
						return false;
					}
				}

				// Otherwise the list selection follows the identifier at the list position.
				if( syned.GetToken( syned.IntelliSensePosition ) != null )
				{
					string stPreSelection = FindPreSelection( syned, syned.IntelliSensePosition );
					syned.IntelliSense.SetSelection( stPreSelection, false );
				}
			}
			else			// IntelliSense-Fenster nicht offen
			{
				// The list is closed here; the character just typed sits at CaretPosition - 1, so
				// the preselection and the token are taken there.
				string stPreSelection = FindPreSelection( syned, syned.CaretPosition - 1 );
				Token token = syned.GetToken( syned.CaretPosition - 1 );
				if (token != null && token.Id == REGION_PRAGMA)
				    return false;

				if( syned.IntelliSense == null )
				{
					// Letters and '_' start a word; digits open the list only when they continue
					// an identifier already present.
					if( (Char.IsLetter( ch ) || ch == '_') ||
						(Char.IsDigit( ch ) && !string.IsNullOrEmpty( stPreSelection )))
					{
                        // Only with EnableCoolIntelliSense is a list opened while typing; an empty
                        // result leaves it closed.
                        if (_textEditor.EnableCoolIntelliSense)
                        {
                            IntelliSenseItem[] items = FindIntellisenseItems(syned, syned.CaretPosition - 1);

                            if (items == null || items.Length == 0)
                                return false;

                            syned.OpenIntelliSense(syned.CaretPosition - 1, items);

                            if (syned.IntelliSense != null && stPreSelection != String.Empty)
                                syned.IntelliSense.SetSelection(stPreSelection, false);
                        }
					}
				}
			}
			return false;
		}

        #endregion

        #region GetToken

        //------------------------------------------------------------------------
		private static string GetTokenText( SynEdControl syned, int nLine, Token token )
		{
			// Token offsets are relative to their line, so the line's start offset is added to
			// reach the buffer offset.
			int nOffset = syned.Buffer.GetLineStartOffset( nLine ) + token.Offset;
			return syned.Buffer.GetText( nOffset, token.Length );
		}

		//------------------------------------------------------------------------
		public override Token FindPreSelectionToken( SynEdControl syned, int nPosition, out int nLineCurrent )
		{
			// Restricted to identifier-like tokens; the private overload also serves callers that
			// need any token.
			return FindPreSelectionToken( syned, nPosition, false, out nLineCurrent );
		}

		//------------------------------------------------------------------------
		private bool IsIntellisenseToken( SynEdControl syned, Token token, int nLine )
		{
			// Identifiers, keywords, the operator "__SYSTEM" and error tokens made only of letters
			// and '_' count as words that IntelliSense can complete or replace. An empty error
			// token also counts, because the loop does not run.
			if( token.Id == IDENTIFIER )
			{
				return true;
			}
			if( token.Id == KEYWORD )
			{
				return true;
			}
			if( token.Id == OPERATOR )
			{
				// exception for __SYSTEM
				if( String.Equals( GetTokenText( syned, nLine, token ), "__SYSTEM", StringComparison.InvariantCultureIgnoreCase ) )
				{
					return true;
				}

				return false;
			}
			// An error token usually comes from a partly typed word; any other character in it
			// excludes it.
			if( token.Id == ERROR )
			{
				string stToken = GetTokenText( syned, nLine, token );
				for( int i = 0; i < stToken.Length; ++i )
				{
					if( !Char.IsLetter( stToken[i] ) && stToken[i] != '_' )
						return false;
				}
				return true;
			}

			return false;
		}

		//------------------------------------------------------------------------
		private Token FindPreSelectionToken( SynEdControl syned, int nPosition, bool bAnytoken, out int nLineCurrent )
		{
			// Looks at the token under the caret and the one just before it; at position 0 there
			// is no token before.
			Token tokenAtCaretPosition = syned.GetToken( nPosition );
			Token tokenCurrent = nPosition == 0 ? null : syned.GetToken( nPosition - 1 );

			nLineCurrent = syned.Buffer.FindLineByOffset( nPosition );

			// The token before the caret is preferred, since the caret normally follows the word
			// being typed; the token at the caret is used when none lies before it, or when it is
			// a word and the one before is not, e.g. the caret at the start of "abc" directly
			// after "(".
			if( tokenCurrent == null ||
				( tokenAtCaretPosition != null && IsIntellisenseToken( syned, tokenAtCaretPosition, nLineCurrent ) 
				&& !IsIntellisenseToken( syned, tokenCurrent, nLineCurrent ) 
				) )
			{
				tokenCurrent = tokenAtCaretPosition;
			}

			if( tokenCurrent != null )
			{
				// With bAnytoken the chosen token is returned whatever its kind; otherwise only a
				// word token.
				if( bAnytoken || IsIntellisenseToken( syned, tokenCurrent, nLineCurrent ) )
				{
					return tokenCurrent;
				}
			}

			return null;
		}

		//------------------------------------------------------------------------
		// extract selection string for intellisense and corrects intellisense insert position
		private string FindPreSelection( SynEdControl syned, int nPosition, out int nIntellisensePosition )
		{
			int nLineCurrent;
			Token tokenCurrent = FindPreSelectionToken( syned, nPosition, out nLineCurrent );

			// get start position of screenline
			int screenLineIndex = syned.FindScreenLineByOffset( nPosition );

			// Defaults to the given position when no word is found.
			nIntellisensePosition = nPosition;

			if( tokenCurrent != null && IsIntellisenseToken( syned, tokenCurrent, nLineCurrent ) )
			{
				// get position of token but not that of the whole screenline (which can span several lines)
				nIntellisensePosition = tokenCurrent.Offset + syned.GetScreenLineStartOffset( screenLineIndex );
				return GetTokenText( syned, nLineCurrent, tokenCurrent );
			}
			// Empty when no word lies at the position.
			return String.Empty;
		}
        
		//------------------------------------------------------------------------
		private string FindPreSelection( SynEdControl syned, int nPosition )
		{
            int intellisensPos;
            return FindPreSelection(syned, nPosition, out intellisensPos);
		}

        //------------------------------------------------------------------------
        private bool GetInstancePath(SynEdControl syned, int nPosition, out string instancePath, out bool parameter)
        {
            int nLineCurrent;
            // Any token is accepted so comments, strings and blanks at the caret can be recognised
            // below.
            Token tokenCurrent = FindPreSelectionToken(syned, nPosition, true, out nLineCurrent);
            
            if (tokenCurrent != null)
            {
                if (tokenCurrent.Id == COMMENT || tokenCurrent.Id == PRAGMA ||
                    tokenCurrent.Id == DOUBLE_BYTE_STRING || tokenCurrent.Id == SINGLE_BYTE_STRING ||
                    tokenCurrent.Id == Token.NULL || tokenCurrent.Id == ERROR ||
                    tokenCurrent.Id == DOC_COMMENT || tokenCurrent.Id == REAL)
                {
                    instancePath = null;
                    parameter = false;
                    return false;
                }
            }

            // A blank directly after a comment whose text does not end with "*)" is treated as
            // inside an open comment, so completion is blocked.
            if (tokenCurrent != null && tokenCurrent.Id==Token.WHITESPACE && 
                tokenCurrent.Prev != null && tokenCurrent.Prev.Id == COMMENT &&
                !syned.Buffer.GetText(tokenCurrent.Prev.Offset, tokenCurrent.Prev.Length).EndsWith("*)"))
            {
                instancePath = null;
                parameter = false;
                return false;
            }

            // An empty instancePath means the top-level scope; null with true means ".." was
            // found.
            parameter = false;
            if (tokenCurrent == null)
            {
                instancePath = String.Empty;
            }
            else
            {
                // The word being typed is skipped together with the blanks before it, so
                // tokenCurrent ends on what precedes the word.
                if (IsIntellisenseToken(syned, tokenCurrent, nLineCurrent))
                {
                    // skip intellisense-token
                    do
                    {
                        tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                    } while (tokenCurrent != null && (tokenCurrent.Id == Token.WHITESPACE || tokenCurrent.Id == Token.TAB));
                }

                // First the call-parameter case is tried: "f(a, |" gives "f" and sets parameter.
                instancePath = GetCalleeInstancePath(syned, tokenCurrent, nLineCurrent);
                if (tokenCurrent!=null && !String.IsNullOrEmpty(instancePath))
                {
                    parameter = true;
                }
                else
                {
                    if (tokenCurrent != null && GetTokenText(syned, nLineCurrent, tokenCurrent) == "..")
                    {
                        instancePath = null;
                        parameter = false;
                        return true;
                    }

                    // Without "." or "(" before the word the scope is top level; for example "x :=
                    // ab|" gives "".
                    if (tokenCurrent == null || tokenCurrent.Id != OPERATOR ||
                        (GetTokenText(syned, nLineCurrent, tokenCurrent) != "." && GetTokenText(syned, nLineCurrent, tokenCurrent) != "("))
                    {
                        instancePath = String.Empty;
                    }
                    else
                    {
                        // After a dot the path of the expression before it is used, e.g. "fb.ou|"
                        // gives "fb"; if no path can be built, "." stands for member access with
                        // an unknown owner.
                        tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                        if (tokenCurrent != null)
                        {
                            int nOffset = syned.Buffer.GetLineStartOffset(nLineCurrent) + tokenCurrent.Offset;
                            instancePath = GetInstancePathAtPosition(syned, nOffset);
                            
                            if (instancePath == String.Empty)
                                instancePath = ".";
                        }
                        else
                        {
                            instancePath = ".";
                        }
                    }
                }
            }
            return true;
        }

        //------------------------------------------------------------------------
        private IntelliSenseItem[] CollectProviderItems(int nPosition, SynEdControl syned, IEnumerable<IInputAssistantItemProvider> providers)
        {
            // Only an IECTextEditor supplies the project handle and object guid the providers
            // need.
            IECTextEditor editor = _textEditor as IECTextEditor;
            if (editor == null) return null;

            // aggregate all items. Identical symbols are filtered out: Since providers 
            //      sorted by priority, items of high priority overload lower priority items
            IEnumerable<IInputAssistantItem> inputItems = from provider in providers
                                                          from item in provider.GetItems(editor.ProjectHandle, editor.ObjectGuid)
                                                          group item by item.QualifiedName into i
                                                          select i.First();

            string instancePath; bool parameter;
            // Only the true/false result is used here: inside comments or strings no items are
            // shown.
            if (!GetInstancePath(syned, nPosition, out instancePath, out parameter))
                return null;

            return editor.BuildIntellisenseItems(inputItems.ToArray());
        }

        //------------------------------------------------------------------------
        private IntelliSenseItem[] FindIntellisenseItems(SynEdControl syned, int nPosition)
        {
            try
            {
                // special editors (like DECLPART)
                IECTextEditor editor = _textEditor as IECTextEditor;
                // Declaration editors first ask the predictor which providers fit the text before
                // the caret.
                if (editor != null && _declPartPredictorFactory != null &&
                    editor.IsDeclarationEditor())
                {

                    // The text runs from the buffer start to nPosition, clamped to the buffer
                    // length; e.g. nPosition 120 in a 100-character buffer reads 100 characters.
                    int StartOffset = 0;
                    int EndOffset = nPosition;
                    int count = Math.Min(Math.Max(0, EndOffset - StartOffset), syned.Buffer.Length - StartOffset);
                    string text = syned.Buffer.GetText(StartOffset, count);
                    text = Regex.Replace(text, identifierRegex, string.Empty);

                    // discard '.' and '..' (Items of Function Blocks must be offered by visibility table!)
                    if (!(text.EndsWith(".") || text.EndsWith("..")))
                    {
                        bool procedural;
                        var itemProviders = _declPartPredictorFactory.Predictor.GetExpectedItemProviders(text, out procedural);
                        // Only non-procedural providers are used directly; procedural ones fall
                        // through to the standard path.
                        if (!procedural)        // non-procedural providers need not be decorated with the visbibilty data check:
                            return CollectProviderItems(nPosition, syned, itemProviders);
                    }
                }

                // standard behavior
                string instancePath; bool parameter;
                if (!GetInstancePath(syned, nPosition, out instancePath, out parameter))
                    return null;

                // The editor returns the items for the path and tells whether keywords should be
                // appended.
                IntelliSenseItem[] retItems = _textEditor.GetIntelliSenseItems(instancePath, parameter, out bool bForceInstancePathAtLast); // no textview so use this editor for synchronization
                int nCountKWItems = 0;
                // With a concrete path (member access or call parameter) an empty result means no
                // list at all.
                if (instancePath != String.Empty)
                {
                    if (retItems == null || retItems.Length == 0)
                    {
                        return null;
                    }
                }

                if (retItems == null)
                    nCountKWItems = 0;
                else
                    nCountKWItems = retItems.Length;

                int nRetValuesCount = nCountKWItems;

                // Keywords are appended only for the top-level scope and only when the editor asks
                // for them; the editor's items fill the first nCountKWItems slots and the keywords
                // follow.
                if (instancePath == String.Empty & bForceInstancePathAtLast)
                {
                    nRetValuesCount += s_insiKeywords.Length;
                }
                IntelliSenseItem[] retValues = new IntelliSenseItem[nRetValuesCount];

                for (int i = 0; i < nCountKWItems; i++)
                {
                    retItems.CopyTo(retValues, 0);
                }
                if (instancePath == String.Empty & bForceInstancePathAtLast)
                {
                    s_insiKeywords.CopyTo(retValues, nCountKWItems);
                }
                return retValues;

            }
            catch
            {
                // Any failure while collecting items yields null, which callers treat as no list.
                return null;
            }
        }

        //------------------------------------------------------------------------
        private string GetCalleeInstancePath(SynEdControl syned, Token tokenCurrent, int nLineCurrent)
        {
            // searches for something like 'func(...,param' and returns 'func' instancepath
            while (tokenCurrent !=null && 
                (
                    tokenCurrent.Id == Token.WHITESPACE ||
                    tokenCurrent.Id == Token.TAB
                ))
            {
                // Blanks between the typed word and the separator are skipped.
                tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
            }

            if (tokenCurrent != null && tokenCurrent.Id == OPERATOR)
            {
                string opText = GetTokenText(syned, nLineCurrent, tokenCurrent);
                // Only "," or "(" right before the caret can mean a call argument; from "," the
                // scan walks back to the "(" that opened the argument list.
                if (opText == "," || opText == "(")
                {
                    bool found = opText == "(";
                    int level = 0;
                    while (!found)
                    {
                        tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                        if (tokenCurrent == null)
                        {
                            break;
                        }
                        else
                        {
                            opText = GetTokenText(syned, nLineCurrent, tokenCurrent);
                            // Every ")" raises the level and every "(" lowers it, so nested calls
                            // are skipped. Example "f(a, g(b), |": ")" gives 1, the "(" of g gives
                            // 0, and the "(" of f gives -1 and is the match.
                            if (opText == "(")
                            {
                                level--;
                                if (level < 0)
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if (opText == ")")
                            {
                                level++;
                            }
                        }
                    }

                    if (found)
                    {
                        // The callee is the expression right before that "("; its path is built
                        // from there, so "f(a, |" yields "f".
                        tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                        return GetInstancePathAtPosition(syned, tokenCurrent, nLineCurrent);
                    }
                }
            }

            // Empty when the caret is not in an argument list.
            return String.Empty;
        }

        //------------------------------------------------------------------------
        private string GetInstancePathAtPosition(SynEdControl syned, Token tokenCurrent, int nLineCurrent)
        {
            // Builds a dotted instance path right to left by prepending tokens, starting at
            // tokenCurrent and walking backward.
            if (tokenCurrent == null)
            {
                return null;
            }

            IECTextEditor ieditor = _textEditor as IECTextEditor;
            bool declarationEditor = ieditor != null && ieditor.IsDeclarationEditor();

            StringBuilder sbLevels = new StringBuilder();
            int parenthesisCounter = 0;
            while (true)
            {
                if (tokenCurrent == null)
                {
                    break;
                }
                string stToken = GetTokenText(syned, nLineCurrent, tokenCurrent);
                bool bMustBeConcatenated = true;

                if (tokenCurrent.Id == COMMENT || tokenCurrent.Id == PRAGMA || tokenCurrent.Id == DOC_COMMENT ||
                    tokenCurrent.Id == 253 || tokenCurrent.Id == 254)
                {
                    tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                    continue;
                }
                else if (declarationEditor && tokenCurrent.Id == OPERATOR && stToken == ":=" && sbLevels.Length == 0)
                {
                    tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                    continue;
                }
                else if (tokenCurrent.Id == IDENTIFIER)
                {
                    bMustBeConcatenated = false;
                }
                else if (tokenCurrent.Id == OPERATOR)
                {
                    switch (stToken.ToUpperInvariant())
                    {
                        case ".":
                        case "^":
                        case "__SYSTEM":
                            bMustBeConcatenated = false;
                            break;
                        // A ")" copies every token back to the preceding "(" into the path, so
                        // call results such as "f(x).y" stay intact; reaching the document start
                        // returns "".
                        case ")":
                            sbLevels.Insert(0, ")");
                            tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                            if (tokenCurrent == null)
                            {
                                return String.Empty;
                            }
                            stToken = GetTokenText(syned, nLineCurrent, tokenCurrent);
                            while (stToken != "(")
                            {
                                sbLevels.Insert(0, stToken);
                                tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                                if (tokenCurrent == null)
                                {
                                    return String.Empty;
                                }
                                stToken = GetTokenText(syned, nLineCurrent, tokenCurrent);
                            }
                            sbLevels.Insert(0, "(");
                            bMustBeConcatenated = false;
                            tokenCurrent = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                            continue;
                        // Inside "[...]" every token is kept: "]" raises the counter and the
                        // matching "[" lowers it. A "[" at counter zero belongs to nothing
                        // collected and ends the path.
                        case "]":
                            parenthesisCounter++;
                            bMustBeConcatenated = false;
                            break;
                        case "[":
                            if( parenthesisCounter == 0 )
                            {
                                bMustBeConcatenated = true;
                            }
                            else
                            {
                                parenthesisCounter--;
                                bMustBeConcatenated = false;
                            }
                            break;
                        default:
                            bMustBeConcatenated = true;
                            break;
                    }
                }
                else if (tokenCurrent.Id == KEYWORD)
                {
                    switch (stToken.ToUpperInvariant())
                    {
                        case "THIS":
                        case "SUPER":
                            bMustBeConcatenated = false;
                            break;
                        case "__SYSTEM":
                            bMustBeConcatenated = false;
                            break;
                        default:
                            bMustBeConcatenated = true;
                            break;
                    }
                }
                else
                {
                    bMustBeConcatenated = true;
                }

                // The first token that is not part of a path ends it, unless it lies inside
                // brackets. Example "THIS^.arr[i].x" collects x, ., ], i, [, arr, ., ^ and THIS in
                // that order.
                if (bMustBeConcatenated && parenthesisCounter <= 0)
                {
                    break;
                }

                sbLevels.Insert(0, stToken);

                Token nextToken = GetNextToken(syned, tokenCurrent, ref nLineCurrent, false);
                // Two identifiers in a row, e.g. a type name before a variable, are separate
                // words, so the path ends at the later one.
                if( nextToken == null || 
                    (tokenCurrent.Id == IDENTIFIER && nextToken.Id == IDENTIFIER) )
                {
                    break;
                }

                tokenCurrent = nextToken;

            }
            return sbLevels.ToString();
        }

        //------------------------------------------------------------------------
        private string GetInstancePathAtPosition(SynEdControl syned, int nPosition)
        {
            int nLineCurrent;
            // Returns null when no token lies at the position, otherwise the path ending at that
            // token.
            Token tokenCurrent = syned.GetToken(nPosition);
            nLineCurrent = syned.Buffer.FindLineByOffset(nPosition);

            if (tokenCurrent == null)
            {
                return null;
            }

            return GetInstancePathAtPosition(syned, tokenCurrent, nLineCurrent);
        }

        #endregion

        //------------------------------------------------------------------------
        // automatical replacement of token should happen if not other qualifiedNameChars exists (e.g. in type decimal = decima|l.Min)
        public override bool ReplaceIntelliSenseToken(SynEdControl syned, Token token)
        {			
			// Returns true only if the token under the list position consists of letters, digits
			// and '_' alone, so a word containing other characters is not replaced; an empty token
			// text gives true.
			int lineNumber = syned.Buffer.FindLineByOffset( syned.IntelliSensePosition );
			string st = GetTokenText( syned, lineNumber, token );
			for( int i = 0; i < st.Length; ++i )
			{
				char ch = st[i];
				if( !Char.IsLetterOrDigit( ch ) && ch != '_' )
				{
					return false;
				}
			}
			
			return true;
		}

        //------------------------------------------------------------------------
		public override bool AfterKeyDown( SynEdControl syned, KeyEventArgs e )
		{
			// An open list is closed when the caret moves before its position or onto another
			// screen line.
			if( syned.IntelliSense != null && syned.IntelliSensePosition > 0 && 
				syned.IntelliSensePosition != syned.CaretPosition )
			{
				if( syned.IntelliSensePosition > syned.CaretPosition ||				// Position wurde entfernt
					syned.FindScreenLineByOffset( syned.IntelliSensePosition ) != syned.FindScreenLineByOffset( syned.CaretPosition ) )
				{
					syned.CloseIntelliSense( true );
					return false;
				}
			}
			// Ctrl+Return turns the current line into a declaration when that option is on.
			if( e.KeyCode == Keys.Return && e.Control )
			{
				if( _textEditor.EnableAutoTransformDeclLine )
				{
					// Nothing happens at the buffer start or when the caret follows a comment.
					Token token =  syned.CaretPosition > 0 ? syned.GetToken( syned.CaretPosition-1 ) : null;
					if( !( token == null || 
						token.Id == COMMENT ||
						token.Id == DOC_COMMENT ) )
					{
						// The line is replaced by remove plus insert between BeginCompoundAction
						// and EndCompoundAction; the end call is in finally so the compound action
						// is closed even after a failure, and failures are ignored.
						string stLine = syned.Buffer.GetLineText( syned.CaretLine );
						stLine = TransformDecl( stLine );

						try
						{
							syned.Buffer.BeginCompoundAction();
							syned.Buffer.Remove( syned.Buffer.GetLineStartOffset( syned.CaretLine ), syned.Buffer.GetLineLength( syned.CaretLine ) );
							syned.Buffer.Insert( syned.Buffer.GetLineStartOffset( syned.CaretLine ), stLine + "\n" );
						}
						catch
						{
						}
						finally
						{
							syned.Buffer.EndCompoundAction();
						}
					}
				}
			}

			return false;
		}
	
        //------------------------------------------------------------------------
		private static string TransformDecl( string stLine )
		{
			// Fixed shortcuts for whole lines come first, compared ignoring case: "v" becomes VAR,
			// "ev" END_VAR, "vi" VAR_INPUT, "vo" VAR_OUTPUT, "vio" VAR_IN_OUT.
			if( String.Compare( stLine, "v", StringComparison.OrdinalIgnoreCase ) == 0 )
				return "VAR";
			if( String.Compare( stLine, "ev", StringComparison.OrdinalIgnoreCase ) == 0 )
				return "END_VAR";
			if( String.Compare( stLine, "vi", StringComparison.OrdinalIgnoreCase ) == 0 )
				return "VAR_INPUT";
			if( String.Compare( stLine, "vo", StringComparison.OrdinalIgnoreCase ) == 0 )
				return "VAR_OUTPUT";
			if( String.Compare( stLine, "vio", StringComparison.OrdinalIgnoreCase ) == 0 )
				return "VAR_IN_OUT";

			// The line is scanned token by token until its end or a comment operator.
			IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner( stLine, true, true, true, true );
			Debug.Assert( scanner != null );

			int nOffsetLevel = 0;
			string at = null;
			IToken tokenVal = null;
			// The result always begins with a tab.
			StringBuilder sb = new StringBuilder( "\t" );
			string stOffset = null;
			IToken token;
			while( (scanner.GetNext( out token ) != TokenType.End) &&
				 (!(token.Type == TokenType.Operator && scanner.GetOperator( token ) == Operator.Comment))
				  )
			{
				switch( token.Type )
				{
					// Each name-like token pushes the previous one into the output and is held
					// back in stOffset, so the last one can serve as the type hint. Assuming names
					// come as Offset tokens, "a b I 5" gives "\ta, b" with stOffset "I" and
					// tokenVal 5, which ends as "\ta, b: INT := 5;".
					case TokenType.Offset:
						if( nOffsetLevel > 1 )
							sb.Append( ", " );
						if( nOffsetLevel > 0 )
							sb.Append( stOffset );
						stOffset = scanner.GetTokenText( token );
						nOffsetLevel++;
						break;
					case TokenType.Operator:
						Operator op = scanner.GetOperator( token );
						// Commas and number operators are treated like names, so they take part in
						// the same push-back chain.
						if( op == Operator.Comma ||
							op == Operator.Number2 ||
							op == Operator.Number8 ||
							op == Operator.Number10 ||
							op == Operator.Number16 )
						{
							if( nOffsetLevel > 1 )
								sb.Append( ", " );
							if( nOffsetLevel > 0 )
								sb.Append( stOffset );
							stOffset = scanner.GetTokenText( token );
							nOffsetLevel++;
						}
						break;
					case TokenType.Identifier:
					case TokenType.Real:
					case TokenType.Number:
					case TokenType.SingleByte:
						// The last value-like token wins as the initial value.
						tokenVal = token;
						break;
					case TokenType.At:
						at = scanner.GetTokenText( token );
						break;
					default:
						break;
				}
			}

			Operator opType;
			// && binds tighter than ||, so a full type name such as "INT" is recognised at any
			// level, while the one-letter forms count only with at least one name before them.
			if( nOffsetLevel >= 2 && String.Compare( stOffset, "B", StringComparison.OrdinalIgnoreCase ) == 0 ||
				String.Compare( stOffset, "BOOL", StringComparison.OrdinalIgnoreCase ) == 0 )
				opType = Operator.Bool;
			else if( nOffsetLevel >= 2 && String.Compare( stOffset, "D", StringComparison.OrdinalIgnoreCase ) == 0 ||
					String.Compare( stOffset, "DINT", StringComparison.OrdinalIgnoreCase ) == 0 )
				opType = Operator.DInt;
			else if( nOffsetLevel >= 2 && String.Compare( stOffset, "I", StringComparison.OrdinalIgnoreCase ) == 0 ||
					String.Compare( stOffset, "INT", StringComparison.OrdinalIgnoreCase ) == 0 )
				opType = Operator.Int;
			else if( nOffsetLevel >= 2 && String.Compare( stOffset, "L", StringComparison.OrdinalIgnoreCase ) == 0 ||
					String.Compare( stOffset, "LINT", StringComparison.OrdinalIgnoreCase ) == 0 )
				opType = Operator.LInt;
			else if( nOffsetLevel >= 2 && String.Compare( stOffset, "R", StringComparison.OrdinalIgnoreCase ) == 0 ||
					String.Compare( stOffset, "REAL", StringComparison.OrdinalIgnoreCase ) == 0 )
				opType = Operator.Real;
			else if( nOffsetLevel >= 2 && String.Compare( stOffset, "S", StringComparison.OrdinalIgnoreCase ) == 0 ||
					String.Compare( stOffset, "STRING", StringComparison.OrdinalIgnoreCase ) == 0 )
				opType = Operator.String;
			else if( nOffsetLevel >= 2 && String.Compare( stOffset, "T", StringComparison.OrdinalIgnoreCase ) == 0 ||
					String.Compare( stOffset, "TIME", StringComparison.OrdinalIgnoreCase ) == 0 )
				opType = Operator.Time;
			else if( nOffsetLevel >= 2 && String.Compare( stOffset, "U", StringComparison.OrdinalIgnoreCase ) == 0 ||
					String.Compare( stOffset, "UINT", StringComparison.OrdinalIgnoreCase ) == 0 )
				opType = Operator.UInt;
			else if( nOffsetLevel >= 2 && String.Compare( stOffset, "W", StringComparison.OrdinalIgnoreCase ) == 0 ||
					String.Compare( stOffset, "WORD", StringComparison.OrdinalIgnoreCase ) == 0 )
				opType = Operator.Word;
			else
			{
				// No name at all means the line held only a comment and is returned unchanged.
				if( nOffsetLevel == 0 )		// nur Kommentar => Zeile unverändert lassen
					return stLine;

				// Otherwise the held-back token is itself a variable name and BOOL is assumed.
				if( nOffsetLevel >= 2 )
					sb.Append( ", " );
				sb.Append( stOffset );
				opType = Operator.Bool;
			}

			// An address found in the line is written as " AT" before the colon.
			if( at != null )
				sb.AppendFormat( " AT {0}", at );
			sb.Append( ": " );
			switch( opType )
			{
				case Operator.Bool:
					// For BOOL a number value of "0" gives FALSE and any other number gives TRUE;
					// an identifier is used as the initial value.
					if( tokenVal != null && tokenVal.Type == TokenType.Number )
					{
						if( scanner.GetTokenText( tokenVal ) == "0" )
							sb.Append( "BOOL := FALSE;" );
						else
							sb.Append( "BOOL := TRUE;" );
					}
					else if( tokenVal != null && tokenVal.Type == TokenType.Identifier )
						sb.AppendFormat( "BOOL := {0}", scanner.GetTokenText( tokenVal ) );
					else
						sb.Append( "BOOL;" );
					break;
				case Operator.DInt:
					if( tokenVal != null )
						sb.AppendFormat( "DINT := {0};", scanner.GetTokenText( tokenVal ) );
					else
						sb.Append( "DINT;" );
					break;
				case Operator.Int:
					if( tokenVal != null )
						sb.AppendFormat( "INT := {0};", scanner.GetTokenText( tokenVal ) );
					else
						sb.Append( "INT;" );
					break;
				case Operator.LInt:
					if( tokenVal != null )
						sb.AppendFormat( "LINT := {0};", scanner.GetTokenText( tokenVal ) );
					else
						sb.Append( "LINT;" );
					break;
				case Operator.Real:
					// An integer value for REAL gets ".0" appended, e.g. 5 becomes "REAL := 5.0;".
					if( tokenVal != null && tokenVal.Type == TokenType.Number )
						sb.AppendFormat( "REAL := {0}.0;", scanner.GetTokenText( tokenVal ) );
					else if( tokenVal != null && tokenVal.Type == TokenType.Real )
						sb.AppendFormat( "REAL := {0};", scanner.GetTokenText( tokenVal ) );
					else
						sb.Append( "REAL;" );
					break;
				case Operator.String:
					// A number with STRING is a length, giving "STRING(80);" for 80, while a
					// string literal becomes the initial value.
					if( tokenVal != null && tokenVal.Type == TokenType.Number )
						sb.AppendFormat( "STRING({0});", scanner.GetTokenText( tokenVal ) );
					else if( tokenVal != null && tokenVal.Type == TokenType.SingleByte )
						sb.AppendFormat( "STRING := {0};", scanner.GetTokenText( tokenVal ) );
					else
						sb.Append( "STRING;" );
					break;
				case Operator.Time:
					// A plain number for TIME is taken as milliseconds, e.g. 100 becomes "TIME :=
					// T#100ms;".
					if( tokenVal != null && tokenVal.Type == TokenType.Number )
						sb.AppendFormat( "TIME := T#{0}ms;", scanner.GetTokenText( tokenVal ) );
					else if( tokenVal != null && tokenVal.Type == TokenType.Time )
						sb.AppendFormat( "TIME := {0};", scanner.GetTokenText( tokenVal ) );
					else
						sb.AppendFormat( "TIME;" );
					break;
				case Operator.UInt:
					if( tokenVal != null )
						sb.AppendFormat( "UINT := {0};", scanner.GetTokenText( tokenVal ) );
					else
						sb.Append( "UINT;" );
					break;
				case Operator.Word:
					if( tokenVal != null )
						sb.AppendFormat( "WORD := {0};", scanner.GetTokenText( tokenVal ) );
					else
						sb.Append( "WORD;" );
					break;
			}

			// The scanner stops at the comment, so the rest of the line from its offset is the
			// comment; "(*" and "*)" are stripped and the remaining text is appended as a trailing
			// "//" comment.
			string st = stLine.Substring( scanner.SourceOffset ).Trim();
			if( st.StartsWith( "(*" ) )
				st = st.Substring( 2 );
			if( st.EndsWith( "*)" ) )
				st = st.Substring( 0, st.Length - 2 );
			
			if (st.Length > 0) // comment
				sb.AppendFormat("\t// {0}", st);

			return sb.ToString();
		}

		//--------------------------------------------------------------------
		private bool FindBracketStart( SynEdControl control, int line, int lineOffset, bool cancelIfTooSlow, 
			out Token token, out BracketNode bracketNode )
		{
			// Walks backward from the given position to the nearest opener that is not closed in
			// between and returns true with token and bracketNode set to it.
			if( control == null )
			{
				throw new ArgumentNullException( "control" );
			}

			bracketNode = null;
			token = control.GetToken( line, lineOffset );
			if( token == null )
				return false;

			// With cancelIfTooSlow the search gives up after 25 ms and returns false.
			long nTicks = DateTime.Now.Ticks;
			int closeCounter = 0;
			while( token != null )
			{
				if( cancelIfTooSlow )
				{
					if( ( DateTime.Now.Ticks - nTicks ) > 25 * 10000 )		// ticks belaufen sich auf 100 nanosekunden; 25 * 10,000 equals 25 ms
						return false;
				}
					
				int nOffset = control.Buffer.GetLineStartOffset( line ) + token.Offset;
				string stToken = control.Buffer.GetText( nOffset, token.Length );

				bracketNode = BracketNode.Get( token.Id, stToken );
				if( bracketNode != null && bracketNode.IsBlock )
				{
					// A terminator seen on the way back opens a nested block to skip; an opener at
					// counter zero is the result, and a deeper one cancels one terminator.
					if( bracketNode.ForwardNodes == null || bracketNode.ForwardNodes.Length == 0 )
					{
						closeCounter++;
					}
					else if( bracketNode.BackwardNodes == null || bracketNode.BackwardNodes.Length == 0 )
					{
						if( closeCounter == 0 )
							break;
						closeCounter--;
					}
				}

				token = GetNextToken( control, token, ref line, false );
			}

			if( bracketNode == null )
				return false;

			Debug.Assert( token != null );
			Debug.Assert( closeCounter == 0 );

			return true;
		}

        //------------------------------------------------------------------
        #region Quicktips
        public override bool QueryContinueQuickTip(SynEdControl syned, int position, ref QuickTipData quickTipData, ref int quickTipPosition)
        {
            // The tip is worked out again from scratch for each query, so it follows the caret as
            // arguments are typed.
            return GetQuickTipForPosition(syned, position, out quickTipData, out quickTipPosition);
        }

        //------------------------------------------------------------------------
        private bool GetQuickTipForPosition(SynEdControl syned, int position, out QuickTipData quickTipData, out int quickTipPosition)
        {
            // The scan starts at the character before the caret, and positions without a token are
            // skipped backward.
            position--;
            int parameterLevel = 0;
            int lineNumber = syned.Buffer.FindLineByOffset(position);

            if (lineNumber >= 0)
            {
                int lineOffset = position - syned.Buffer.GetLineStartOffset(lineNumber);
                Token token = syned.GetToken(lineNumber, lineOffset);

                while (token == null && position >= 0)
                {
                    --position;
                    lineNumber = syned.Buffer.FindLineByOffset(position);
                    lineOffset = position - syned.Buffer.GetLineStartOffset(lineNumber);
                    token = syned.GetToken(lineNumber, lineOffset);
                }

                while (token != null)
                {
                    int offset = syned.Buffer.GetLineStartOffset(lineNumber) + token.Offset;
                    string text = syned.Buffer.GetText(offset, token.Length);
                    // Walks backward counting brackets; ")" marks an inner call to skip, and the
                    // first unbalanced "(" is the call the caret is in.
                    if (text == ")")
                    {
                        ++parameterLevel;
                    }
                    else if (text == "(")
                    {
                        --parameterLevel;
                        if (parameterLevel < 0)
                        {
                            string instancePath;
                            bool parameter;
                            // GetInstancePath is asked at the position just after "(", which makes
                            // GetCalleeInstancePath return the callee before it; "" and "." give
                            // no tip.
                            if (GetInstancePath(syned, offset + token.Length, out instancePath, out parameter) 
                                && !String.IsNullOrEmpty(instancePath) 
                                && instancePath != ".")
                            {
                                var qtd = _textEditor.GetQuickTipData(instancePath);
                                if (qtd!=null)
                                {
                                    quickTipData = qtd;
                                    // The tip is placed where the callee path starts, e.g. "(" at
                                    // offset 10 with path "f" gives 9.
                                    quickTipPosition = offset - instancePath.Length;
                                    return true;
                                }
                            }
                        }
                    }
                    else if (text == ";")
                    {
                        // A ";" ends the search, because a call cannot extend over a statement
                        // end.
                        break;
                    }

                    // If the callee has no tip data, the scan continues outward to an enclosing
                    // call.
                    token = GetNextToken(syned, token, ref lineNumber, false);
                }
            }

            quickTipData = null;
            quickTipPosition = -1;
            return false;
        }

        //------------------------------------------------------------------------
        public override void QueryStartQuickTip(SynEdControl syned, int position)
        {
            // Same lookup as QueryContinueQuickTip, but it shows the tip on the control directly.
            QuickTipData data;
            int pos;
            if (GetQuickTipForPosition(syned, position, out data, out pos))
            {
                syned.DisplayQuickTip(data, pos);
            }
        }
        #endregion

        //------------------------------------------------------------------
        public static bool IsPragmaKeyword(string st)
        {
            // The comparison ignores case, and null gives false.
            return st != null ? s_pragmaKeywords.Contains(st) : false;
        }
    }
}
