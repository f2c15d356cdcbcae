/*
 * Compares two texts line by line and presents the result as virtual lines, one for each diff
 * item, each having left text, right text, a diff state and an accept state. Calculation is lazy:
 * the first text accessor splits each text into lines of typed tokens, runs the diff engine from
 * APEnvironment over them with the nested Comparer, and sets up the accept state array and the
 * counts. The left text of a virtual line depends on its accept state, while the right text never
 * does, so accepting a line pulls right-side content into the left view. GetDiffState, the accept
 * state accessors and the counts do not calculate, so a calculating member must run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Collections.ObjectModel;
using System.Collections;

using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECTextEditor
{
    // Internal class
    internal class TextDiff
    {
        #region Members

        private string _stLeftText;
        private string _stRightText;
        private bool _bIgnoreWhitespace;
        private bool _bIgnoreComments;
        private bool _bOpposeChanges;
        /// <summary>
        /// Parallel to _acceptStates: both are indexed by virtual line, stay null until Calculate
        /// runs and then always have the same length.
        /// </summary>
        private IDiffItem[] _diffItems;
        private PELTELOR.ElreVia.ProjectCompare.AcceptState[] _acceptStates;
        /// <summary>
        /// These three counters hold their values only after Calculate, and SetAcceptState never
        /// changes them.
        /// </summary>
        private int _nAdditionsCount;
        private int _nDeletionsCount;
        private int _nChangesCount;

        #endregion
        #region Constructors

        /// <summary>
        /// Only stores the inputs; no tokenizing or comparing happens until a calculating member is
        /// called, and null texts are rejected at once.
        /// </summary>
        internal TextDiff(string stLeftText, string stRightText, bool bIgnoreWhitespace, bool bIgnoreComments, bool bOpposeChanges)
        {
            if (stLeftText == null)
                throw new ArgumentNullException("stLeftText");
            if (stRightText == null)
                throw new ArgumentNullException("stRightText");

            _stLeftText = stLeftText;
            _stRightText = stRightText;
            _bIgnoreWhitespace = bIgnoreWhitespace;
            _bIgnoreComments = bIgnoreComments;
            _bOpposeChanges = bOpposeChanges;
        }
        #endregion

        #region "Implementation issues"

        /// <summary>
        /// The virtual line count equals the number of diff items, which can exceed either text's
        /// own line count because lines present on only one side get their own entry.
        /// </summary>
        internal int GetVirtualLineCount()
        {
            Calculate();
            return _diffItems.Length;
        }

        /// <summary>
        /// Joins the left line of every virtual line with AppendLine, turning null into an empty
        /// line, so the result always has one Environment.NewLine for each virtual line, including
        /// after the last; for example, items Equal "a", LeftOnly "b" accepted and Equal "c" give
        /// "a", "", "c".
        /// </summary>
        internal String GetVirtualLeftText()
        {
            Calculate();

            StringBuilder sb = new StringBuilder();
            for (int i=0; i < _diffItems.Length; i++)
            {
                String stLine = GetVirtualLeftLineText(i);
                if (stLine == null)
                    stLine = string.Empty;
                    
                sb.AppendLine(stLine);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Same as GetVirtualLeftText for the right side; because right lines ignore accept state,
        /// this result does not change after SetAcceptState.
        /// </summary>
        internal String GetVirtualRightText()
        {
            Calculate();

            StringBuilder sb = new StringBuilder();
            for (int i=0; i < _diffItems.Length; i++)
            {
                String stLine = GetVirtualRightLineText(i);
                if (stLine == null)
                    stLine = string.Empty;
                    
                sb.AppendLine(stLine);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns null where the left view has no line for this position; an index outside the
        /// diff items throws from the array access.
        /// </summary>
        internal String GetVirtualLeftLineText(int nVirtualLine)
        {
            Calculate();

            IDiffItem diffItem = _diffItems[nVirtualLine];
            switch (diffItem.DiffState)
            {
                case DiffState.Equal:

                    return ((DiffLine)diffItem.LeftItem).Text;

                // A line found only on the left stays while not accepted and disappears, returning
                // null, once accepted.
                case DiffState.LeftOnly:

                    AcceptState acceptState = _acceptStates[nVirtualLine];
                    switch (acceptState)
                    {
                        case AcceptState.NotAccepted:
                            return ((DiffLine)diffItem.LeftItem).Text;
                        case AcceptState.Accepted:
                            return null;
                    }
                    Debug.Fail("Unexpected accept-state");
                    return null;

                // A changed line shows the left item while not accepted and the right item once
                // accepted; either side may be missing, which gives null.
                case DiffState.Changed:

                    acceptState = _acceptStates[nVirtualLine];
                    switch (acceptState)
                    {
                        case AcceptState.NotAccepted:

                            if (diffItem.LeftItem == null)
                                return null; // e.g. both files contain texts, but the files do not have to be identical

                            return ((DiffLine)diffItem.LeftItem).Text;

                        case AcceptState.Accepted:

                            if (diffItem.RightItem == null)
                                return null;

                            return ((DiffLine)diffItem.RightItem).Text;
                    }
                    Debug.Fail("Unexpected accept-state");
                    return null;

                // A line found only on the right is absent from the left view until accepted,
                // after which the right text appears in its place.
                case DiffState.RightOnly:

                    acceptState = _acceptStates[nVirtualLine];
                    switch (acceptState)
                    {
                        case AcceptState.NotAccepted:
                            return null;
                        case AcceptState.Accepted:
                            return ((DiffLine)diffItem.RightItem).Text;
                    }
                    Debug.Fail("Unexpected accept-state");
                    return null;

                default:
                    Debug.Fail("Unexpected diff-state");
                    return null;
            }
        }

        /// <summary>
        /// The right view is fixed by the diff alone: every state except LeftOnly shows the right
        /// item if there is one.
        /// </summary>
        internal String GetVirtualRightLineText(int nVirtualLine)
        {
            Calculate();

            IDiffItem diffItem = _diffItems[nVirtualLine];
            switch (diffItem.DiffState)
            {
                case DiffState.Equal:
                case DiffState.RightOnly:
                case DiffState.Changed:

                    if (diffItem.RightItem == null)
                        return null; // e.g. both files contain texts, but the files do not have to be identical

                    return ((DiffLine)diffItem.RightItem).Text;

                case DiffState.LeftOnly:

                    return null;

                default:
                    Debug.Fail("Unexpected diff-state");
                    return null;
            }
        }

        /// <summary>
        /// Reads _diffItems directly without calling Calculate.
        /// </summary>
        internal DiffState GetDiffState(int nVirtualLine)
        {
            return _diffItems[nVirtualLine].DiffState;
        }

        internal PELTELOR.ElreVia.ProjectCompare.AcceptState GetAcceptState(int nVirtualLine)
        {
            return _acceptStates[nVirtualLine];
        }

        /// <summary>
        /// Only stores the new state; the next left-text request reflects it because no virtual
        /// text is cached.
        /// </summary>
        internal void SetAcceptState(int nVirtualLine, PELTELOR.ElreVia.ProjectCompare.AcceptState acceptState)
        {
            _acceptStates[nVirtualLine] = acceptState;
        }

        internal int AdditionsCount
        {
            get { return _nAdditionsCount; }
        }

        internal int DeletionsCount
        {
            get { return _nDeletionsCount; }
        }

        internal int ChangesCount
        {
            get { return _nChangesCount; }
        }
        #endregion

        #region "Helper methods"

        /// <summary>
        /// The guard makes the work run once per instance, and since the texts and flags never
        /// change after construction, the stored results never go stale.
        /// </summary>
        private void Calculate()
        {
            if (_diffItems != null && _acceptStates != null)
                return;

            // Both sides are tokenized with the same ignore flags, so their tokens can be compared
            // pairwise.
            ReadOnlyCollection<DiffLine> readOnlyLeftLines = TokenizeText(_stLeftText);
            ReadOnlyCollection<DiffLine> readOnlyRightLines = TokenizeText(_stRightText);

            PELTELOR.ElreVia.ProjectCompare.IDiffEngine diffEngine =  APEnvironment.CreateDiffEngine();
            Debug.Assert(diffEngine != null);

            // Erzeuge DiffItems
            _diffItems = diffEngine.Compare(readOnlyLeftLines, readOnlyRightLines, Comparer.Singleton, _bIgnoreWhitespace, _bIgnoreComments, true, _bOpposeChanges);

            // Create default AcceptStates
            _acceptStates = new PELTELOR.ElreVia.ProjectCompare.AcceptState[_diffItems.Length];

            // Calculate statistics
            _nAdditionsCount = 0;
            _nDeletionsCount = 0;
            _nChangesCount = 0;
            // LeftOnly items count as additions and RightOnly items as deletions; Equal items are
            // not counted, so with 2 LeftOnly, 1 Changed and 3 Equal items the counts are 2
            // additions, 1 change and 0 deletions.
            foreach (var item in _diffItems)
            {
                switch (item.DiffState)
                {
                    case DiffState.LeftOnly:
                        ++_nAdditionsCount;
                        break;
                    case DiffState.Changed:
                        ++_nChangesCount;
                        break;
                    case DiffState.RightOnly:
                        ++_nDeletionsCount;
                        break;
                }
            }

        }

        /// <summary>
        /// The ignore flags reach the scanner negated, and Comparer compares only tokens, so
        /// whether comments or whitespace affect equality is decided by which tokens the scanner
        /// produces here.
        /// </summary>
        private ReadOnlyCollection<DiffLine> TokenizeText(string stText)
        {
            List<DiffLine> temp = new List<DiffLine>();

            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, !_bIgnoreComments, true, true, !_bIgnoreWhitespace);
            Debug.Assert(scanner != null);

            ILineScanner lineScanner = APEnvironment.CreateLineScanner();
            Debug.Assert(lineScanner != null);

            // Each ScanLine call receives the context returned for the previous line, starting
            // from null, so lines must be scanned in order.
            ILineScannerContext lineScannerContext = null;

            // ReadLine splits on "\n", "\r" or "\r\n" and returns no line after a final
            // terminator, so "a\nb\n" yields "a" and "b" here and the check below adds a third,
            // empty line; an empty text yields no lines at all.
            StringReader sr = new StringReader(stText);
            string stTextLine;
            while ((stTextLine = sr.ReadLine()) != null)
            {
                // Lesen der einzelnen Zeilen aus dem Buffer

                ILineScannerToken[] tokens;
                lineScannerContext = lineScanner.ScanLine(scanner, stTextLine, lineScannerContext, true, out tokens);
                // When the scanner returns no tokens, the line is stored with empty text as well
                // as no tokens, so its original characters do not reach the virtual texts.
                if (tokens != null)
                {
                    DiffToken[] diffTokens = new DiffToken[tokens.Length];
                    for (int i = 0; i < tokens.Length; i++)
                        diffTokens[i] = new DiffToken(tokens[i].Type, stTextLine.Substring(tokens[i].LineOffset, tokens[i].Length));

                    // The full line text is kept for display, while the tokens alone are used for
                    // comparing.
                    temp.Add(new DiffLine(diffTokens, stTextLine));
                }
                else
                {
                    temp.Add(new DiffLine(new DiffToken[0], string.Empty));
                }
            }

            // If text ends with line break add an empty line.
            if (stText.EndsWith("\n"))
                temp.Add(new DiffLine(new DiffToken[0], string.Empty));

            return temp.AsReadOnly();
        }

        #endregion

        // Comparer for TextDiff lines.
        class Comparer : PELTELOR.ElreVia.ProjectCompare.IDiffComparer
        {
            #region Members

            /// <summary>
            /// The comparer holds no state, so this one instance serves every comparison.
            /// </summary>
            internal static readonly Comparer Singleton = new Comparer();

            #endregion
            #region Methods

            /// <summary>
            /// The ignore parameters are not used; two lines are equal only when they have the same
            /// number of tokens and each pair matches in type and in ordinal text.
            /// </summary>
            public bool Equals(object leftItem, object rightItem, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
            {
                DiffLine leftLine = (DiffLine)leftItem;
                DiffLine rightLine = (DiffLine)rightItem;
                if (leftLine.Tokens.Length != rightLine.Tokens.Length)
                    return false;

                for (int i = 0; i < leftLine.Tokens.Length; i++)
                {
                    if (leftLine.Tokens[i].Type != rightLine.Tokens[i].Type)
                        return false;

                    if (leftLine.Tokens[i].Text != rightLine.Tokens[i].Text)
                        return false;
                }
                return true;
            }

            /// <summary>
            /// XOR folding ignores token order, and pairs of identical tokens cancel: two identical
            /// tokens leave only the seed. Equal lines still always hash alike, and Equals
            /// separates such collisions.
            /// </summary>
            public int GetHashCode(object item, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
            {
                DiffLine diffLine = (DiffLine)item;

                int nHashCode = diffLine.GetType().GetHashCode(); // darf nicht 0 sein

                for (int i = 0; i < diffLine.Tokens.Length; i++)
                {
                    nHashCode ^= diffLine.Tokens[i].Type.GetHashCode();
                    nHashCode ^= diffLine.Tokens[i].Text.GetHashCode();
                }

                return nHashCode;
            }

            #endregion
        }

        /// <summary>
        /// Immutable pair of a token's type and the exact text it covered in its line.
        /// </summary>
        class DiffToken
        {
            internal readonly TokenType Type;
            internal readonly String Text;

            #region Constructors

            internal DiffToken(TokenType type, String stText)
            {
                Type = type;
                Text = stText;
            }
            #endregion
        }

        /// <summary>
        /// Pairs a line's tokens, used for comparison, with its original text, used for display.
        /// </summary>
        class DiffLine
        {
            internal readonly DiffToken[] Tokens;
            internal readonly String Text;

            internal DiffLine(DiffToken[] tokens, String stText)
            {
                Tokens = tokens;
                Text = stText;
            }
        }
    }
}
