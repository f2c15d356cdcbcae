/*
 * Splits each editor line into typed token ranges for the SynEdControl editor. The constructor
 * creates one scanner and one line scanner per instance. MarkTokens runs the line scanner over a
 * single line, maps each scanned token type to one of the byte ids below and passes the range to
 * the abstract HandleToken, then closes the line with an END token. The context object it returns
 * is the same kind it accepts as prevContext, so state such as an unfinished token can carry from
 * one line to the next. Derived classes supply HandleToken and the editing, bracket, indent and
 * quick tip hooks.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using Token = PELTELOR.ElreVia.Controls.Controls.Token;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// These public constants are the ids that HandleToken receives, so a derived class that
    /// overrides HandleToken can compare against them or substitute its own ids.
    /// </summary>
    internal abstract class AbstractTokenMarker : ITokenMarker
    {
        #region constants
        public static readonly byte BOOLEAN = 10;

        public static readonly byte DATE = 11;

        public static readonly byte DATE_AND_TIME = 12;

        public static readonly byte DURATION = 13;

        public static readonly byte TIME_OF_DAY = 14;

        public static readonly byte DOUBLE_BYTE_STRING = 15;

        public static readonly byte SINGLE_BYTE_STRING = 16;

        public static readonly byte INTEGER = 17;

        public static readonly byte REAL = 18;

        public static readonly byte COMMENT = 19;

        public static readonly byte PRAGMA = 20;

        public static readonly byte DIRECT_VARIABLE = 21;

        public static readonly byte IDENTIFIER = 22;

        public static readonly byte OPERATOR = 23;

        public static readonly byte KEYWORD = 24;

        public static readonly byte DOC_COMMENT = 25;

        public static readonly byte REGION_PRAGMA = 26;

        public static readonly byte ERROR = 100;
        #endregion

        #region fields
        /// <summary>
        /// Both fields are set together in the constructor, and any exception while creating them
        /// leaves both null; MarkTokens checks both before scanning.
        /// </summary>
        private IScanner _scanner;
        private ILineScanner _lineScanner;
        #endregion

        #region .ctor
        protected AbstractTokenMarker()
        {
            // Any exception from the language model manager, including from the cast to
            // ILanguageModelManager21, is swallowed, so construction does not fail; MarkTokens
            // then marks each line as a single IDENTIFIER range.
            try
            {
                _scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(string.Empty,true, true, true, true);

                if (_scanner is IScanner2)
                {
                    ((IScanner2)_scanner).IncludePositionPragmas = true;
                }
                _lineScanner = APEnvironment.CreateLineScanner();
            }
            catch
            {
                _scanner = null;
                _lineScanner = null;
            }
        }
        #endregion

        #region ITokenMarker members
        /// <summary>
        /// The editing hooks are left to derived classes; DiffTokenMarker, for instance, answers
        /// each of them with a neutral value.
        /// </summary>
        public abstract bool AfterKeyDown(SynEdControl syned, KeyEventArgs e);

        public abstract bool AfterUserInput(SynEdControl control, char ch);

        public abstract string AutoIndent(SynEdControl control, int nLine);

        public abstract bool BeforeUserInput(SynEdControl control, char ch);

        public object MarkTokens(object prevContext,object currentContext, ITokenHandler tokenHandler, int nLine, string stLine, Graphics graphics, out bool bNextLineRequested)
        {
            // Fallback when either scanner is missing: the whole line, from offset 0 for
            // stLine.Length characters, goes out as one IDENTIFIER token, no following line is
            // requested and null is returned as the context.
            if ((_scanner == null) || (_lineScanner == null))
            {
                // invalid scanner or invalid line scanner
                HandleToken(tokenHandler, IDENTIFIER, nLine, stLine, 0, stLine.Length, graphics);
                bNextLineRequested = false;
                return null;
            }

            ILineScannerToken[] tokens;
            // The previous line's context is passed in so that a token left open on that line
            // continues here; a prevContext that is null or of another type arrives as null
            // through the as cast.
            ILineScannerContext newContext = _lineScanner.ScanLine(_scanner, stLine, prevContext as ILineScannerContext, true, out tokens);
            foreach (ILineScannerToken token in tokens)
            {
                // Each scanned token type is mapped to one byte id, and some scanner types share
                // an id, such as DirectAddress and DirectVariable, or Duration and LongDuration.
                switch (token.Type)
                {
                    case TokenType.BooleanLiteral:
                        HandleToken(tokenHandler, BOOLEAN, nLine, stLine, token.LineOffset, token.Length, graphics);
                        break;

                    case TokenType.Comment:
                        HandleToken(tokenHandler, COMMENT, nLine, stLine, token.LineOffset, token.Length, graphics);
                        break;
                    
                    case TokenType.DocComment:
                        HandleToken(tokenHandler, DOC_COMMENT, nLine, stLine, token.LineOffset, token.Length, graphics);
                        break;

                    case TokenType.Pragma:
                        if (IsRegionPragma(stLine))
                        {
                            HandleToken(tokenHandler, REGION_PRAGMA, nLine, stLine, token.LineOffset, token.Length, graphics);
                        }
                        else
                        {
                            HandleToken(tokenHandler, PRAGMA, nLine, stLine, token.LineOffset, token.Length, graphics);
                        }
                        break;

                    case TokenType.Date:
                        HandleToken(tokenHandler, DATE, nLine, stLine, token.LineOffset, token.Length, graphics);
                        break;

                    case TokenType.DateAndTime:
                        HandleToken(tokenHandler, DATE_AND_TIME, nLine, stLine, token.LineOffset, token.Length, graphics);
                        break;

                    case TokenType.DirectAddress:
                    case TokenType.DirectVariable:
                        HandleToken(tokenHandler, DIRECT_VARIABLE, nLine, stLine, token.LineOffset, token.Length, graphics);
                        break;

                    case TokenType.DoubleByteString:
                        HandleToken(tokenHandler, DOUBLE_BYTE_STRING, nLine, stLine, token.LineOffset, token.Length, graphics);
                        break;

                    case TokenType.Duration:
                    case TokenType.LongDuration:
                        HandleToken(tokenHandler, DURATION, nLine, stLine, token.LineOffset, token.Length, graphics);
                        break;

                    case TokenType.Identifier:
                        HandleToken(tokenHandler, IDENTIFIER, nLine, stLine, token.LineOffset, token.Length, graphics);
                        break;

                    case TokenType.IntegerLiteral:
                        HandleToken(tokenHandler, INTEGER, nLine, stLine, token.LineOffset, token.Length, graphics);
                        break;

                    case TokenType.Keyword:
                        // A keyword whose first character is a letter or an underscore stays
                        // KEYWORD; one that begins with any other character is marked OPERATOR
                        // instead.
                        if (Char.IsLetter(stLine[token.LineOffset]) || stLine[token.LineOffset] == '_')
                        {
                            HandleToken(tokenHandler, KEYWORD, nLine, stLine, token.LineOffset, token.Length, graphics);
                        }
                        else
                        {
                            HandleToken(tokenHandler, OPERATOR, nLine, stLine, token.LineOffset, token.Length, graphics);
                        }
                        break;

                    case TokenType.RealLiteral:
                        HandleToken(tokenHandler, REAL, nLine, stLine, token.LineOffset, token.Length, graphics);
                        break;

                    case TokenType.SingleByteString:
                    case TokenType.SingleByteStringWoPragma:
                        HandleToken(tokenHandler, SINGLE_BYTE_STRING, nLine, stLine, token.LineOffset, token.Length, graphics);
                        break;

                    case TokenType.TimeOfDay:
                        HandleToken(tokenHandler, TIME_OF_DAY, nLine, stLine, token.LineOffset, token.Length, graphics);
                        break;

                    case TokenType.Whitespace:
                        // Whitespace uses the editor control's own WHITESPACE id rather than a
                        // constant of this class.
                        HandleToken(tokenHandler, Token.WHITESPACE, nLine, stLine, token.LineOffset, token.Length, graphics);
                        break;

                    case TokenType.Error:
                        HandleToken(tokenHandler, ERROR, nLine, stLine, token.LineOffset, token.Length, graphics);
                        break;

                    // Token types not listed here produce no HandleToken call, so their ranges are
                    // left unmarked.
                    default:
                        // ignore
                        break;
                }
            }

            // Each scanned line ends with an END token placed at stLine.Length with length 0.
            tokenHandler.HandleToken(Token.END, stLine.Length, 0, graphics, null);

            // The following line has to be marked again if this line ends inside an unfinished
            // token, if currentContext had an unfinished token, or if the new end-of-line context
            // differs from currentContext; for example, a comment that runs past the line end sets
            // IncompleteTokenType, so the next line is rescanned.
            bNextLineRequested = (newContext.IncompleteTokenType != TokenType.None)
                || (currentContext is ILineScannerContext && ((ILineScannerContext)currentContext).IncompleteTokenType != TokenType.None)
                || !newContext.Equals(currentContext);
            return newContext;
        }

        /// <summary>
        /// Only the first '{' in the line is checked: the method returns true if the text from
        /// there starts with {region or {endregion in any letter case, and false otherwise,
        /// including when the line has no brace; "x := 1; {REGION io}" yields true, while "{info}
        /// {region a}" yields false.
        /// </summary>
        private bool IsRegionPragma(string stLine)
        {
            for (int i = 0; i < stLine.Length; i++)
            {
                string stSubString = string.Empty;
                char ch = stLine[i];
                if (ch == '{')  // found pragma start
                {
                    // check if it is a region line
                    stSubString = stLine.Substring(i);
                    if (stSubString.StartsWith("{region", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                    if (stSubString.StartsWith("{endregion", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }

        public abstract bool OpenIntellisenseOnUserInput(SynEdControl syned);

        public abstract bool ReplaceIntelliSenseToken(SynEdControl control, Token token);

        /// <summary>
        /// Returns the fixed characters underscore, hash and percent.
        /// </summary>
        public string NoWordSep
        {
            get { return "_#%"; }
        }

        /// <summary>
        /// Returns the WordBreakChars. This Property is not implemented.
        /// </summary>
        public string WordBreakChars
        {
            get { return string.Empty; }
        }
        #endregion 
       
        #region ITokenMarker methods

        // concrete token marker should override these methods in order to handle tokens
        // and manipulate graphics objects.
        #region protected methods
        protected abstract void HandleToken(ITokenHandler tokenHandler, byte nId, int nLine, string stLine, int nLineOffset, int nLength, Graphics graphics);
        #endregion

        /// <summary>
        /// Bracket matching, pre-selection, indentation and the quick tip queries share no
        /// behaviour here; each derived marker supplies its own.
        /// </summary>
        public abstract void FindMatchingBracket(SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, out int nBracketOffset, out int nBracketLength);

        public abstract Token FindPreSelectionToken(SynEdControl syned, int nPosition, out int nLineToken);

        public abstract int GetIndentForLine(SynEdControl control, int nLine);
        #endregion

        #region QuickTip members
        public abstract bool QueryContinueQuickTip(SynEdControl syned, int position, ref QuickTipData quickTipData, ref int quickTipPosition);

        public abstract void QueryStartQuickTip(SynEdControl syned, int position);
        #endregion

    }
}
