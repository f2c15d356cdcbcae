/*
 * Marks tokens for a text comparison view, where the marking of a range depends on the diff state
 * of its line. Scanning and the mapping from token types to ids come from AbstractTokenMarker.
 * HandleToken then asks the callback supplied at construction for the line's DiffState, and for
 * lines that are added, changed or deleted it replaces the scanner's id with one of the DIFF ids.
 * The editing, IntelliSense, bracket, indent and quick tip hooks all return neutral values.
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
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.IECTextEditor
{
    internal class DiffTokenMarker : AbstractTokenMarker
    {
        #region constants
        public static readonly byte DIFF_ADDED = 50;

        public static readonly byte DIFF_CHANGED = 51;

        public static readonly byte DIFF_DELETED = 52;
        #endregion

        #region fields
        TextDiffCallbackHandler _textDiffCallback;
        #endregion

        #region constructors
        /// <summary>
        /// The callback is required because HandleToken invokes it for every token; null is
        /// rejected here with ArgumentNullException.
        /// </summary>
        internal DiffTokenMarker(TextDiffCallbackHandler textDiffCallback)
        {
            if( textDiffCallback == null)
            {
                throw new ArgumentNullException("textDiffCallback");
            }

            _textDiffCallback = textDiffCallback;
        }
        #endregion

        #region public methods
        /// <summary>
        /// The key and character input hooks return false and change nothing.
        /// </summary>
        public override bool AfterKeyDown(SynEdControl syned, KeyEventArgs e)
        {
            return false;
        }

        public override bool AfterUserInput(SynEdControl control, char ch)
        {
            return false;
        }

        public override string AutoIndent(SynEdControl control, int nLine)
        {
            return null;
        }

        public override bool BeforeUserInput(SynEdControl control, char ch)
        {
            return false;
        }

        /// <summary>
        /// No matching bracket is reported: the offset is -1 and the length is 0.
        /// </summary>
        public override void FindMatchingBracket(SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, out int nBracketOffset, out int nBracketLength)
        {
             nBracketOffset = -1;
             nBracketLength = 0;
        }

        public override Token FindPreSelectionToken(SynEdControl syned, int nPosition, out int nLineToken)
        {
            nLineToken = -1;
            return null;
        }

        public override int GetIndentForLine(SynEdControl control, int nLine)
        {
            return 0;
        }

        public override bool OpenIntellisenseOnUserInput(SynEdControl syned)
        {
            return false;
        }

        public override bool ReplaceIntelliSenseToken(SynEdControl control, Token token)
        {
            return false;
        }
        #endregion

        #region protected methods
        protected override void HandleToken(ITokenHandler tokenHandler, byte nId, int nLine, string stLine, int nLineOffset, int nLength, Graphics graphics)
        {
            DiffState state;
            AcceptState acceptState;

            // The callback is invoked once per token, not once per line, with the token's line
            // number; the accept state it returns is not used.
            _textDiffCallback.Invoke(nLine, out state, out acceptState);

            // For any state other than these three, the id chosen by the base class is kept, so
            // the line keeps its normal syntax marking.
            switch (state)
            {
                case DiffState.Added:
                    nId = DIFF_ADDED;
                    break;
                case DiffState.Changed:
                    nId = DIFF_CHANGED;
                    break;
                case DiffState.Deleted:
                    nId = DIFF_DELETED;
                    break;
            }

            // index of whitespace or tab => use whitespace token for differently, else single character tokens!
            // tabs will be handled different
            if (stLine.IndexOf(' ', nLineOffset, nLength) >= 0 || stLine.IndexOf('\t', nLineOffset, nLength) >= 0)
            {
                for (int i = nLineOffset; i < nLineOffset + nLength; i++)
                {
                    switch (stLine[i])
                    {
                        case '\t':
                            tokenHandler.HandleToken(Token.TAB, i, 1, graphics, null);
                            break;
                        case ' ':// whitespace is only scanned as one token => handle this case in a special way!
                            tokenHandler.HandleToken(Token.WHITESPACE, i, 1, graphics, null);
                            break;
                        default:
                            tokenHandler.HandleToken(nId, i, 1, graphics, null);
                            break;
                    }
                }
            }
            else
            {
                // A range without spaces or tabs goes out as one token, and a zero-length range
                // produces no call.
                if (nLength > 0)
                {
                    tokenHandler.HandleToken(nId, nLineOffset, nLength, graphics, null);
                }
            }
        }

        public override bool QueryContinueQuickTip(SynEdControl syned, int position, ref QuickTipData quickTipData, ref int quickTipPosition)
        {
            return false;
        }

        public override void QueryStartQuickTip(SynEdControl syned, int position)
        {
        }
        #endregion

    }
}
