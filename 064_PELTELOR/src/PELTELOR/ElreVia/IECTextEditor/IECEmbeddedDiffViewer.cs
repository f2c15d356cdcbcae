/*
 * Shows two texts side by side so the user can accept differences from the right object into the
 * left object. The caller calls Initialize with the two objects, the compare options and a
 * text-document provider. UpdateContents then reads both texts, builds a TextDiff and loads its
 * aligned virtual left and right texts into two read-only editor panes. The two panes share
 * virtual line numbering, so one line index addresses the same row in both, and their scrolling is
 * kept in step. Accept commands change per-line accept states in the TextDiff and rewrite the left
 * pane line to match; Finish writes the accepted left text back to the left object.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.IECTextEditor
{
    [TypeGuid("{CFE9061F-18DB-4df0-AE74-B876E42E3108}")]
    public partial class IECEmbeddedDiffViewer : UserControl, IIECEmbeddedDiffViewer, IEmbeddedDiffViewer, IEmbeddedDiffViewer2
    {
        #region Fields

        /// <summary>
        /// Project handle and object GUID of the left side; the left object is read by
        /// UpdateContents and is the only object Finish modifies.
        /// </summary>
        private int _nLeftProjectHandle;
        private Guid _leftObjectGuid;
        private int _nRightProjectHandle;
        private Guid _rightObjectGuid;
        /// <summary>
        /// Compare options; whitespace and comment flags go to TextDiff on each UpdateContents
        /// call.
        /// </summary>
        private bool _bIgnoreWhitespace;
        private bool _bIgnoreComments;
        private bool _bIgnoreProperties;
        private string _stLeftLabel;
        private string _stRightLabel;
        /// <summary>
        /// Supplies the ITextDocument for an object; Initialize rejects null, so it is set whenever
        /// Initialize has run.
        /// </summary>
        private ITextDocumentProvider _textDocumentProvider;
        /// <summary>
        /// Re-entrancy guards for the scroll handlers; while set, a scroll event raised by syncing
        /// the other pane is ignored.
        /// </summary>
        private bool _bDuringScrollVertically;
        private bool _bDuringScrollHorizontally;
        /// <summary>
        /// Current diff result; null until UpdateContents runs, and the null checks across the
        /// class return neutral values until then.
        /// </summary>
        private TextDiff _textDiff;

        private IContainer components;
        private SplitContainer _splitContainer;
        private SynEdControl _leftSynEdControl;
        private SynEdControl _rightSynEdControl;

        #endregion

        #region Constructors

        /// <summary>
        /// Designer setup runs first so both panes exist before they are wired to the diff.
        /// </summary>
        public IECEmbeddedDiffViewer()
        {
            InitializeComponent();
                        
            // Buffers are made read-only later, so read-only painting is switched off to keep the
            // panes looking like normal editors.
            _leftSynEdControl.PaintReadOnlyState = false;
            // Token marker and text area extension both query TextDiffCallback, so their coloring
            // follows whatever _textDiff holds at paint time, including after it is replaced.
            _leftSynEdControl.Buffer.TokenMarker = new DiffTokenMarker(TextDiffCallback);
            _leftSynEdControl.TextArea.AddExtension(-40, new DiffTextAreaExtension(_leftSynEdControl, TextDiffCallback));
            
            _rightSynEdControl.PaintReadOnlyState = false;
            _rightSynEdControl.Buffer.TokenMarker = new DiffTokenMarker(TextDiffCallback);
            _rightSynEdControl.TextArea.AddExtension(-40, new DiffTextAreaExtension(_rightSynEdControl, TextDiffCallback));
        }
        
        #endregion

        #region IIECEmbeddedDiffViewer Members

        /// <summary>
        /// Only stores the arguments; nothing is loaded until UpdateContents. The provider is
        /// checked first, so a null provider leaves all earlier fields unchanged.
        /// </summary>
        public void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, ITextDocumentProvider textDocumentProvider)
        {
            if (textDocumentProvider == null)
                throw new ArgumentNullException("textDocumentProvider");
            
            _nLeftProjectHandle = nLeftProjectHandle;
            _leftObjectGuid = leftObjectGuid;
            _nRightProjectHandle = nRightProjectHandle;
            _rightObjectGuid = rightObjectGuid;
            _bIgnoreWhitespace = bIgnoreWhitespace;
            _bIgnoreComments = bIgnoreComments;
            _bIgnoreProperties = bIgnoreProperties;
            _stLeftLabel = stLeftLabel;
            _stRightLabel = stRightLabel;
            _textDocumentProvider = textDocumentProvider;
        }

        /// <summary>
        /// Rebuilds the diff from the current object texts and replaces both pane contents, so any
        /// accept states set before are discarded with the old TextDiff. bOpposeChanges is passed
        /// to TextDiff unchanged.
        /// </summary>
        public void UpdateContents(bool bOpposeChanges)
        {
            // get the objects
            IObject leftObject  = APEnvironment.ObjectMgr.GetObjectToRead(_nLeftProjectHandle, _leftObjectGuid).Object;
            // Both objects are fetched for reading only; the left one is fetched again for
            // modification in Finish.
            IObject rightObject = APEnvironment.ObjectMgr.GetObjectToRead(_nRightProjectHandle, _rightObjectGuid).Object;
            
            // get their text documents
            ITextDocument leftTextDocument  = _textDocumentProvider.GetTextDocument(leftObject);
            ITextDocument rightTextDocument = _textDocumentProvider.GetTextDocument(rightObject);
            
            // get the text documents' text
            string stLeftText  = leftTextDocument.Text;
            string stRightText = rightTextDocument.Text;

            // calculate the diffs
            _textDiff = new TextDiff(stLeftText, stRightText, _bIgnoreWhitespace, _bIgnoreComments, bOpposeChanges);

            // setup the text boxes
            SetSynEdControlText(_leftSynEdControl, _textDiff.GetVirtualLeftText());
            // The virtual texts are aligned by TextDiff, which is what lets a single virtual line
            // index address both panes.
            SetSynEdControlText(_rightSynEdControl, _textDiff.GetVirtualRightText());
        }
        
        /// <summary>
        /// Replaces the whole text of a pane. The buffer is writable only during the replacement,
        /// so the user still cannot type into the pane, and the caret is reset to the start.
        /// </summary>
        static void SetSynEdControlText(SynEdControl control, string stText)
        {
            control.Buffer.ReadOnly = false;
            control.SelectAll();
            control.Delete();
            control.Buffer.Insert(0, stText);
            control.Buffer.ReadOnly = true;
            control.CaretPosition = 0;
        }
        
        /// <summary>
        /// Writes back only when committing and at least one line is Accepted; otherwise the left
        /// object is not opened for modification.
        /// </summary>
        public void Finish(bool bCommit)
        {
            if (!bCommit || !IsDirty())
                return;

            // Kept outside the try so the finally block can tell whether the object was obtained
            // and must be handed back.
            IMetaObject metaObject = null;
            try
            {
                // get modifiable object
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nLeftProjectHandle, _leftObjectGuid);
                System.Diagnostics.Debug.Assert(metaObject != null);
                
                // get text document
                ITextDocument textDocument = _textDocumentProvider.GetTextDocument(metaObject.Object);
                System.Diagnostics.Debug.Assert(textDocument != null);

                // update text
                System.Text.StringBuilder   stb = new System.Text.StringBuilder();
                // Joins the virtual left lines with "\n", skipping lines whose virtual left text
                // is null. Example: lines "a", null, "b" produce "a\nb", with no trailing newline.
                bool bFirstLine = true;
                for (int nVirtualLine = 0; nVirtualLine < _textDiff.GetVirtualLineCount(); nVirtualLine++)
                {
                    // get the virtual left text of the line
                    string stLineText = _textDiff.GetVirtualLeftLineText(nVirtualLine);
                    if (stLineText == null)
                        continue;   // skip 'empty' line
                    
                    if (!bFirstLine)
                        stb.Append("\n");
                    stb.Append(stLineText);
                    bFirstLine = false;
                }
                // Replaces the whole text of the left document in one assignment.
                textDocument.Text = stb.ToString();
            }
            finally
            {
                // Runs even when building the text throws, so an object obtained for modification
                // is always passed back to SetObject.
                if (metaObject != null)
                {
                    // set as modified
                    APEnvironment.ObjectMgr.SetObject(metaObject, true, this);
                }
            }
        }
                
        public Control EmbeddedControl
        {
            get { return this; }
        }
        
        /// <summary>
        /// A new array on each call, left pane first.
        /// </summary>
        public Control[] Panes
        {
            get { return new Control[] { _leftSynEdControl, _rightSynEdControl }; }
        }
        
        /// <summary>
        /// Caret line of whichever pane has focus, or -1 when neither has it. The setter moves both
        /// carets to the start of the same virtual line.
        /// </summary>
        private int SelectedVirtualLine
        {
            get
            { 
                if (_leftSynEdControl.ContainsFocus)
                    return _leftSynEdControl.CaretLine;
                else if (_rightSynEdControl.ContainsFocus)
                    return _rightSynEdControl.CaretLine;
                return -1;
            }

            set
            {
                _leftSynEdControl.CaretPosition = _leftSynEdControl.Buffer.GetLineStartOffset(value);
                _rightSynEdControl.CaretPosition = _rightSynEdControl.Buffer.GetLineStartOffset(value);
            }
        }
        
        private bool GetSelectedDiffRange(bool bBlock, out int nStartVirtualLine, out int nAnchorVirtualLine, out int nEndVirtualLine)
        {
            nStartVirtualLine = nAnchorVirtualLine = nEndVirtualLine = SelectedVirtualLine;
            if (nAnchorVirtualLine < 0)
                return false;
            
            // The bounds check also covers calls before UpdateContents; a non-NoDiff result
            // therefore guarantees _textDiff is set for the loops below.
            DiffState diffState = _textDiff != null && nAnchorVirtualLine >= 0 && nAnchorVirtualLine < _textDiff.GetVirtualLineCount() ? _textDiff.GetDiffState(nAnchorVirtualLine) : DiffState.NoDiff;
            if (bBlock && diffState != DiffState.NoDiff)
            {
                // Walks upward until the first NoDiff line; nStartVirtualLine keeps the last
                // differing line seen.
                for (int nVirtualLine = nStartVirtualLine; nVirtualLine >= 0; nVirtualLine--)
                {
                    if (_textDiff.GetDiffState(nVirtualLine) == DiffState.NoDiff)
                        break;
                    nStartVirtualLine = nVirtualLine;
                }
                for (int nVirtualLine = nEndVirtualLine; nVirtualLine < _textDiff.GetVirtualLineCount(); nVirtualLine++)
                {
                    if (_textDiff.GetDiffState(nVirtualLine) == DiffState.NoDiff)
                        break;
                    nEndVirtualLine = nVirtualLine;
                }
            }
            return diffState != DiffState.NoDiff;
        }
        
        /// <summary>
        /// Diff and accept state of a virtual line for the token marker and the text area
        /// extensions; lines outside the diff (or before UpdateContents) have no diff.
        /// </summary>
        private void TextDiffCallback(int nVirtualLine, out DiffState diffState, out AcceptState acceptState)
        {
            if (_textDiff != null && nVirtualLine >= 0 && nVirtualLine < _textDiff.GetVirtualLineCount())
            {
                diffState = _textDiff.GetDiffState(nVirtualLine);
                acceptState = _textDiff.GetAcceptState(nVirtualLine);
            }
            else
            {
                diffState = DiffState.NoDiff;
                acceptState = AcceptState.Undecided;
            }
        }

        /// <summary>
        /// Diff state of the selected line, or NoDiff when no pane has focus or no diff exists yet.
        /// </summary>
        private DiffState SelectedDiffState
        { 
            get
            { 
                int nVirtualLine = SelectedVirtualLine;
                return _textDiff != null && nVirtualLine >= 0 && nVirtualLine < _textDiff.GetVirtualLineCount() ? _textDiff.GetDiffState(nVirtualLine) : DiffState.NoDiff;
            }
        }
        
        /// <summary>
        /// Stores the new state and rewrites that left pane line with the virtual left text the
        /// diff now reports for it, so the pane shows the text Finish would save. A null line text
        /// becomes an empty line here, keeping the line count and the alignment with the right
        /// pane.
        /// </summary>
        private void SetAcceptState(int nVirtualLine, AcceptState acceptState)
        {
            _textDiff.SetAcceptState(nVirtualLine, acceptState);
            
            string stText = _textDiff.GetVirtualLeftLineText(nVirtualLine);
            if (stText == null)
                stText = string.Empty;
            int nLineStartOffset = _leftSynEdControl.Buffer.GetLineStartOffset(nVirtualLine);
            int nLineLength = _leftSynEdControl.Buffer.GetLineLength(nVirtualLine);
            _leftSynEdControl.Buffer.ReadOnly = false;
            _leftSynEdControl.Buffer.Remove(nLineStartOffset, nLineLength);
            _leftSynEdControl.Buffer.Insert(nLineStartOffset, stText);
            _leftSynEdControl.Buffer.ReadOnly = true;
            
            // Both panes are repainted because the diff and accept coloring of the line lives in
            // both.
            _leftSynEdControl.InvalidateLine(nVirtualLine);
            _rightSynEdControl.InvalidateLine(nVirtualLine);
        }

        /// <summary>
        /// Puts the focused pane's caret back at the start of the selected line after the lines
        /// were rewritten.
        /// </summary>
        private void ResetCaretPosition()
        {
            if (_leftSynEdControl.ContainsFocus)
                _leftSynEdControl.CaretPosition = _leftSynEdControl.Buffer.GetLineStartOffset(SelectedVirtualLine);
            else if (_rightSynEdControl.ContainsFocus)
                _rightSynEdControl.CaretPosition = _rightSynEdControl.Buffer.GetLineStartOffset(SelectedVirtualLine);
        }
        
        /// <summary>
        /// Applies one accept state to every differing line; lines without a diff are left alone.
        /// </summary>
        public void SetAllAcceptStates(AcceptState acceptState)
        {
            int nVirtualLineCount = _textDiff.GetVirtualLineCount();
            for (int nVirtualLine = 0; nVirtualLine < nVirtualLineCount; nVirtualLine++)
            {
                if (_textDiff.GetDiffState(nVirtualLine) != DiffState.NoDiff)
                    SetAcceptState(nVirtualLine, acceptState);
            }
        }
        
        /// <summary>
        /// Accept state of the anchor line when the selection is inside a diff block, otherwise
        /// null.
        /// </summary>
        public AcceptState? CurrentAcceptState
        {
            get
            {
                int nStartVirtualLine;
                int nAnchorVirtualLine;
                int nEndVirtualLine;
                return GetSelectedDiffRange(true, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine) ? _textDiff.GetAcceptState(nAnchorVirtualLine) : default(AcceptState?);
            }
        }

        public DiffState? CurrentDiffState
        {
            get
            { 
                return SelectedDiffState;
            }
        }
        
        /// <summary>
        /// True when no differing line is still Undecided; also true before UpdateContents.
        /// </summary>
        public bool IsEverythingAccepted()
        {
            if (_textDiff != null)
            {
                for (int nVirtualLine = 0; nVirtualLine < _textDiff.GetVirtualLineCount(); nVirtualLine++)
                {
                    if (_textDiff.GetDiffState(nVirtualLine) != DiffState.NoDiff && _textDiff.GetAcceptState(nVirtualLine) == AcceptState.Undecided)
                       return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Only Accepted and Undecided are allowed. Unlike AcceptBlock this sets the given state
        /// instead of toggling it.
        /// </summary>
        public void SetBlockAcceptState(AcceptState state)
        {
            if (state != AcceptState.Accepted && state != AcceptState.Undecided)
                throw new ArgumentException("value");
            int nStartVirtualLine;
            int nAnchorVirtualLine;
            int nEndVirtualLine;
            if (!GetSelectedDiffRange(true, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine))
                return;
            for (int nVirtualLine = nStartVirtualLine; nVirtualLine <= nEndVirtualLine; nVirtualLine++)
            {
                SetAcceptState(nVirtualLine, state);
            }
            ResetCaretPosition();
        }
        
        /// <summary>
        /// Same as SetBlockAcceptState but limited to the selected line.
        /// </summary>
        public void SetSingleAcceptState(AcceptState state)
        {
            if (state != AcceptState.Accepted && state != AcceptState.Undecided)
                throw new ArgumentException("value");
            int nStartVirtualLine;
            int nAnchorVirtualLine;
            int nEndVirtualLine;
            if (!GetSelectedDiffRange(false, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine))
                return;
            for (int nVirtualLine = nStartVirtualLine; nVirtualLine <= nEndVirtualLine; nVirtualLine++)
            {
                SetAcceptState(nVirtualLine, state);
            }
            ResetCaretPosition();
        }
        
        /// <summary>
        /// LeftPaneOnly when the right panel is collapsed, otherwise RightPaneOnly.
        /// </summary>
        public DiffDisplayMode CurrentDisplayMode
        {
            get
            {
                return _splitContainer.Panel2Collapsed ? DiffDisplayMode.LeftPaneOnly : DiffDisplayMode.RightPaneOnly;
            }
        }

        public DiffDisplayMode SupportedDisplayModes
        {
            get
            {
                return DiffDisplayMode.LeftPaneOnly | DiffDisplayMode.RightPaneOnly;
            }
        }

        /// <summary>
        /// Any mode carrying the LeftPaneOnly flag collapses the right panel; any other mode shows
        /// it.
        /// </summary>
        public void SetDisplayMode(DiffDisplayMode mode)
        {
            _splitContainer.Panel2Collapsed = mode.HasFlag(DiffDisplayMode.LeftPaneOnly);
        }

        /// <summary>
        /// Counts decided lines whose diff state shares at least one flag with state, so a combined
        /// flag value counts several kinds at once. The result is never null, and it is zero before
        /// UpdateContents.
        /// </summary>
        public int? GetAcceptionCount(DiffState state)
        {
            int nCount = 0;
            if (_textDiff != null)
            {
                for (int nVirtualLine = 0; nVirtualLine < _textDiff.GetVirtualLineCount(); nVirtualLine++)
                {
                    if ((_textDiff.GetDiffState(nVirtualLine) & state) != DiffState.NoDiff && _textDiff.GetAcceptState(nVirtualLine) != AcceptState.Undecided)
                       nCount++;
                }
            }
            return nCount;
        }
        
        #endregion

        #region IEmbeddedDiffViewer Members

        public bool CanNextDiff
        {
            get
            {
                int nStartVirtualLine;
                int nAnchorVirtualLine;
                int nEndVirtualLine;
                for (int nVirtualLine = GetSelectedDiffRange(true, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine) ? nEndVirtualLine + 1 : SelectedVirtualLine + 1; nVirtualLine < _textDiff.GetVirtualLineCount(); nVirtualLine++)
                {
                    if (_textDiff.GetDiffState(nVirtualLine) != DiffState.NoDiff)
                        return true;
                }
                return false;
            }
        }
        
        /// <summary>
        /// Moves both carets to the first differing line after the current block; does nothing when
        /// there is none.
        /// </summary>
        public void NextDiff()
        {
            int nStartVirtualLine;
            int nAnchorVirtualLine;
            int nEndVirtualLine;
            for (int nVirtualLine = GetSelectedDiffRange(true, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine) ? nEndVirtualLine + 1 : SelectedVirtualLine + 1; nVirtualLine < _textDiff.GetVirtualLineCount(); nVirtualLine++)
            {
                if (_textDiff.GetDiffState(nVirtualLine) != DiffState.NoDiff)
                {
                    SelectedVirtualLine = nVirtualLine;
                    break;
                }
            }
        }

        public bool CanPreviousDiff
        {
            get
            {
                int nStartVirtualLine;
                int nAnchorVirtualLine;
                int nEndVirtualLine;
                // Searches upward from just above the current block, or from the line above the
                // caret when it is not in a diff.
                for (int nVirtualLine = GetSelectedDiffRange(true, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine) ? nStartVirtualLine - 1 : SelectedVirtualLine - 1; nVirtualLine >= 0; nVirtualLine--)
                {
                    if (_textDiff.GetDiffState(nVirtualLine) != DiffState.NoDiff)
                        return true;
                }
                return false;
            }
        }
        
        public void PreviousDiff()
        {
            int nStartVirtualLine;
            int nAnchorVirtualLine;
            int nEndVirtualLine;
            for (int nVirtualLine = GetSelectedDiffRange(true, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine) ? nStartVirtualLine - 1 : SelectedVirtualLine - 1; nVirtualLine >= 0; nVirtualLine--)
            {
                if (_textDiff.GetDiffState(nVirtualLine) != DiffState.NoDiff)
                {
                    // Stops on the first NoDiff line or at -1, so nVirtualLine + 1 is the block
                    // start.
                    while (--nVirtualLine >= 0 && _textDiff.GetDiffState(nVirtualLine) != DiffState.NoDiff)
                    {}
                    SelectedVirtualLine = nVirtualLine + 1;
                    break;
                }
            }
        }
        
        public bool CanAcceptBlock
        {
            get
            {
                int nStartVirtualLine;
                int nAnchorVirtualLine;
                int nEndVirtualLine;
                return GetSelectedDiffRange(true, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine);
            }
        }
        
        /// <summary>
        /// Toggles the whole block: if the anchor line is already decided, every line of the block
        /// becomes Undecided; otherwise every line becomes Accepted.
        /// </summary>
        public void AcceptBlock()
        {
            int nStartVirtualLine;
            int nAnchorVirtualLine;
            int nEndVirtualLine;
            if (!GetSelectedDiffRange(true, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine))
                return;
            AcceptState acceptState = _textDiff.GetAcceptState(nAnchorVirtualLine) != AcceptState.Undecided ? AcceptState.Undecided : AcceptState.Accepted;
            for (int nVirtualLine = nStartVirtualLine; nVirtualLine <= nEndVirtualLine; nVirtualLine++)
                SetAcceptState(nVirtualLine, acceptState);
            ResetCaretPosition();
        }

        public bool CanAcceptSingle
        {
            get
            {
                int nStartVirtualLine;
                int nAnchorVirtualLine;
                int nEndVirtualLine;
                return GetSelectedDiffRange(false, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine);
            }
        }
        
        /// <summary>
        /// Toggles only the selected line, using the same rule as AcceptBlock.
        /// </summary>
        public void AcceptSingle()
        {
            int nStartVirtualLine;
            int nAnchorVirtualLine;
            int nEndVirtualLine;
            if (!GetSelectedDiffRange(false, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine))
                return;
            AcceptState acceptState = _textDiff.GetAcceptState(nAnchorVirtualLine) != AcceptState.Undecided ? AcceptState.Undecided : AcceptState.Accepted;
            for (int nVirtualLine = nStartVirtualLine; nVirtualLine <= nEndVirtualLine; nVirtualLine++)
                SetAcceptState(nVirtualLine, acceptState);
            ResetCaretPosition();
        }

        public bool CanAcceptProperties
        {
            get
            {
                // not supported at moment
                return false;
            }
        }

        public void AcceptProperties()
        {
        }

        public bool CanOpposeChanges
        {
            get
            {
                // supported
                return true;
            }
        }
        
        public string LeftLabel
        {
            get { return _stLeftLabel; }
        }
        
        public string RightLabel
        {
            get { return _stRightLabel; }
        }

        public bool CanHandleIgnoreWhitespace
        {
            get
            {
                // supported
                return true;
            }
        }

        public bool CanHandleIgnoreComments
        {
            get
            {
                // supported
                return true;
            }
        }

        public bool CanHandleIgnoreProperties
        {
            get
            {
                // not supported at moment
                return false;
            }
        }

        /// <summary>
        /// The three counts come from the TextDiff and are zero before UpdateContents.
        /// </summary>
        public int AdditionsCount
        {
            get { return _textDiff == null ? 0 : _textDiff.AdditionsCount; }
        }
        
        public int DeletionsCount
        {
            get { return _textDiff == null ? 0 : _textDiff.DeletionsCount; }
        }
        
        public int ChangesCount
        {
            get { return _textDiff == null ? 0 : _textDiff.ChangesCount; }
        }

        /// <summary>
        /// Dirty means at least one line is Accepted; Finish writes nothing back otherwise.
        /// </summary>
        public bool IsDirty()
        {
            if (_textDiff != null)
            {
                for (int nVirtualLine = 0; nVirtualLine < _textDiff.GetVirtualLineCount(); nVirtualLine++)
                {
                    if (_textDiff.GetAcceptState(nVirtualLine) == AcceptState.Accepted)
                        return true;
                }
            }
            return false;
        }
        
        #endregion

        #region Overrides

        /// <summary>
        /// Editor options are applied on load, after the constructor has wired the diff coloring.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            SetupSynEdControl(_leftSynEdControl);
            SetupSynEdControl(_rightSynEdControl);

            // Must follow SetupSynEdControl, which switches line numbers off on both panes.
            _leftSynEdControl.Properties.MarginLineNumbers = true;   // only on left pane
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        
        #endregion

        #region Implementation
        
        /// <summary>
        /// Copies the editor options into a pane and then overrides the diff-specific ones: no
        /// wrapping, no folding, no line highlight or wrap guide, no line numbers and no margin
        /// click actions. Subscribes the scroll handlers, so it is meant to run once per pane.
        /// </summary>
        private void SetupSynEdControl(SynEdControl synEdControl)
        {
            System.Diagnostics.Debug.Assert(synEdControl != null);

            synEdControl.Properties.TabSize = OptionsHelper.TabSize;
            synEdControl.Properties.IndentSize = OptionsHelper.IndentSize;
            synEdControl.Properties.NoTabs = OptionsHelper.NoTabs;
            synEdControl.Properties.UndoCount = OptionsHelper.UndoCount;

            synEdControl.Properties.Wrap = Wrap.None;
            synEdControl.Properties.MaxLineLength = OptionsHelper.MaxLineLength;
            synEdControl.Properties.Folding = Folding.None;

            synEdControl.Properties.Font = OptionsHelper.Font;
            synEdControl.Properties.FontSize = OptionsHelper.FontSize;

            synEdControl.Properties.LineHighlight = false;
            synEdControl.Properties.LineHighlightColor = OptionsHelper.LineHighlightColor;
            synEdControl.Properties.BracketHighlight = OptionsHelper.BracketHighlight;
            synEdControl.Properties.BracketHighlightColor = OptionsHelper.BracketHighlightColor;
            synEdControl.Properties.EolMarkers = OptionsHelper.EolMarkers;
            synEdControl.Properties.EolMarkerColor = OptionsHelper.EolMarkerColor;
            synEdControl.Properties.WrapGuide = false;
            synEdControl.Properties.WrapGuideColor = OptionsHelper.WrapGuideColor;

            synEdControl.Properties.CaretColor = OptionsHelper.CaretColor;
            synEdControl.Properties.SelectionColor = OptionsHelper.SelectionColor;
            synEdControl.Properties.InactiveSelectionColor = OptionsHelper.InactiveSelectionColor;

            synEdControl.Properties.MarginBackgroundColor = OptionsHelper.MarginBackgroundColor;
            synEdControl.Properties.MarginForegroundColor = OptionsHelper.MarginForegroundColor;
            synEdControl.Properties.MarginHighlightColor = OptionsHelper.MarginHighlightColor;
            synEdControl.Properties.MarginBracketHighlight = OptionsHelper.MarginBracketHighlight;
            synEdControl.Properties.MarginBracketHighlightColor = OptionsHelper.MarginBracketHighlightColor;
            synEdControl.Properties.MarginFocusBorderColor = OptionsHelper.MarginFocusBorderColor;
            synEdControl.Properties.MarginNoFocusBorderColor = OptionsHelper.MarginNoFocusBorderColor;
            synEdControl.Properties.MarginFont = OptionsHelper.MarginFont;
            synEdControl.Properties.MarginFontSize = OptionsHelper.MarginFontSize;
            synEdControl.Properties.MarginFontStyle = OptionsHelper.MarginFontStyle;
            synEdControl.Properties.MarginLineNumbers = false;
            synEdControl.Properties.MarginHighlightCurrentLine = OptionsHelper.MarginHighlightCurrentLine;
            
            synEdControl.Properties.MarginClickAction = ClickAction.None;
            synEdControl.Properties.MarginShiftClickAction = ClickAction.None;
            synEdControl.Properties.MarginControlClickAction = ClickAction.None;
            synEdControl.Properties.MarginAltClickAction = ClickAction.None;

            synEdControl.Properties.FoldLineStyle = new SyntaxStyle(synEdControl.Properties, OptionsHelper.FoldLineForegroundColor, OptionsHelper.FoldLineBackgroundColor, OptionsHelper.FoldLineFontStyle);

            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.BOOLEAN] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.BooleanForegroundColor, OptionsHelper.BooleanBackgroundColor, OptionsHelper.BooleanFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.DATE] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.DateForegroundColor, OptionsHelper.DateBackgroundColor, OptionsHelper.DateFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.DATE_AND_TIME] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.DateAndTimeForegroundColor, OptionsHelper.DateAndTimeBackgroundColor, OptionsHelper.DateAndTimeFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.DURATION] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.DurationForegroundColor, OptionsHelper.DurationBackgroundColor, OptionsHelper.DurationFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.TIME_OF_DAY] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.TimeOfDayForegroundColor, OptionsHelper.TimeOfDayBackgroundColor, OptionsHelper.TimeOfDayFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.DOUBLE_BYTE_STRING] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.DoubleByteStringForegroundColor, OptionsHelper.DoubleByteStringBackgroundColor, OptionsHelper.DoubleByteStringFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.SINGLE_BYTE_STRING] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.SingleByteStringForegroundColor, OptionsHelper.SingleByteStringBackgroundColor, OptionsHelper.SingleByteStringFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.INTEGER] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.IntegerForegroundColor, OptionsHelper.IntegerBackgroundColor, OptionsHelper.IntegerFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.REAL] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.RealForegroundColor, OptionsHelper.RealBackgroundColor, OptionsHelper.RealFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.COMMENT] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.CommentForegroundColor, OptionsHelper.CommentBackgroundColor, OptionsHelper.CommentFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.DOC_COMMENT] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.DocCommentForegroundColor, OptionsHelper.DocCommentBackgroundColor, OptionsHelper.DocCommentFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.PRAGMA] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.PragmaForegroundColor, OptionsHelper.PragmaBackgroundColor, OptionsHelper.PragmaFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.REGION_PRAGMA] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.RegionPragmaForegroundColor, OptionsHelper.RegionPragmaBackgroundColor, OptionsHelper.RegionPragmaFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.DIRECT_VARIABLE] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.DirectVariableForegroundColor, OptionsHelper.DirectVariableBackgroundColor, OptionsHelper.DirectVariableFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.IDENTIFIER] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.IdentifierForegroundColor, OptionsHelper.IdentifierBackgroundColor, OptionsHelper.IdentifierFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.OPERATOR] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.OperatorForegroundColor, OptionsHelper.OperatorBackgroundColor, OptionsHelper.OperatorFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.KEYWORD] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.KeywordForegroundColor, OptionsHelper.KeywordBackgroundColor, OptionsHelper.KeywordFontStyle);
            synEdControl.Properties.SyntaxStyles[AbstractTokenMarker.ERROR] = new SyntaxStyle(synEdControl.Properties, OptionsHelper.ErrorForegroundColor, OptionsHelper.ErrorBackgroundColor, OptionsHelper.ErrorFontStyle);

            // Diff styles use fixed colors in bold on a transparent background, independent of the
            // editor options.
            synEdControl.Properties.SyntaxStyles[DiffTokenMarker.DIFF_ADDED] = new SyntaxStyle(synEdControl.Properties, System.Drawing.Color.Green, System.Drawing.Color.Transparent, System.Drawing.FontStyle.Bold);
            synEdControl.Properties.SyntaxStyles[DiffTokenMarker.DIFF_CHANGED] = new SyntaxStyle(synEdControl.Properties, System.Drawing.Color.Red, System.Drawing.Color.Transparent, System.Drawing.FontStyle.Bold);
            synEdControl.Properties.SyntaxStyles[DiffTokenMarker.DIFF_DELETED] = new SyntaxStyle(synEdControl.Properties, System.Drawing.Color.Blue, System.Drawing.Color.Transparent, System.Drawing.FontStyle.Bold);

            // Both panes use the same handlers; the sender decides which pane follows.
            synEdControl.ScrollVertically += OnScrollVertically;
            synEdControl.ScrollHorizontally += OnScrollHorizontally;
        }
                
        /// <summary>
        /// Makes the other pane show the same first line. If that pane ends up on a different first
        /// line, the source pane is moved to match it, so both stay aligned. The flag stops the
        /// scroll event raised by this assignment from starting another sync.
        /// </summary>
        void OnScrollVertically(object sender, EventArgs e)
        {
            if (_bDuringScrollVertically)
                return;
            try
            {
                _bDuringScrollVertically = true;
                if (sender == _leftSynEdControl)
                {
                    _rightSynEdControl.FirstLine = _leftSynEdControl.FirstLine;
                    if (_rightSynEdControl.FirstLine != _leftSynEdControl.FirstLine)
                        _leftSynEdControl.FirstLine = _rightSynEdControl.FirstLine;
                }
                else
                {
                    _leftSynEdControl.FirstLine = _rightSynEdControl.FirstLine;
                    if (_leftSynEdControl.FirstLine != _rightSynEdControl.FirstLine)
                        _rightSynEdControl.FirstLine = _leftSynEdControl.FirstLine;
                }
            }
            finally
            {
                _bDuringScrollVertically = false;
            }
        }
        
        /// <summary>
        /// Copies the horizontal offset to the other pane, with the same re-entrancy guard as
        /// vertical scrolling.
        /// </summary>
        void OnScrollHorizontally(object sender, EventArgs e)
        {
            if (_bDuringScrollHorizontally)
                return;
            try
            {
                _bDuringScrollHorizontally = true;
                if (sender == _leftSynEdControl)
                    _rightSynEdControl.HorizontalOffset = _leftSynEdControl.HorizontalOffset;
                else
                    _leftSynEdControl.HorizontalOffset = _rightSynEdControl.HorizontalOffset;
            }
            finally
            {
                _bDuringScrollHorizontally = false;
            }
        }
        
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Places the left pane in the first split panel and the right pane in the second; sizes
        /// and layout come from the resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IECEmbeddedDiffViewer));
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._leftSynEdControl = new SynEdControl();
            this._rightSynEdControl = new SynEdControl();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // _splitContainer
            // 
            resources.ApplyResources(this._splitContainer, "_splitContainer");
            this._splitContainer.Name = "_splitContainer";
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this._leftSynEdControl);
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this._rightSynEdControl);
            // 
            // _leftSynEdControl
            // 
            this._leftSynEdControl.AcceptsEnter = true;
            this._leftSynEdControl.AcceptsEscape = true;
            this._leftSynEdControl.AcceptsTab = true;
            this._leftSynEdControl.CaretPosition = 0;
            this._leftSynEdControl.ControlReturnForNewline = false;
            resources.ApplyResources(this._leftSynEdControl, "_leftSynEdControl");
            this._leftSynEdControl.FirstLine = 0;
            this._leftSynEdControl.HorizontalOffset = 0;
            this._leftSynEdControl.MultiSelect = false;
            this._leftSynEdControl.Name = "_leftSynEdControl";
            this._leftSynEdControl.Overwrite = false;
            this._leftSynEdControl.PaintReadOnlyState = true;
            this._leftSynEdControl.SelectedText = null;
            this._leftSynEdControl.Selection = new Selection[0];
            this._leftSynEdControl.SingleLine = false;
            this._leftSynEdControl.SingleLineCueEvenIfFocused = true;
            this._leftSynEdControl.SingleLineCueText = "";
            // 
            // _rightSynEdControl
            // 
            this._rightSynEdControl.AcceptsEnter = true;
            this._rightSynEdControl.AcceptsEscape = true;
            this._rightSynEdControl.AcceptsTab = true;
            this._rightSynEdControl.CaretPosition = 0;
            this._rightSynEdControl.ControlReturnForNewline = false;
            resources.ApplyResources(this._rightSynEdControl, "_rightSynEdControl");
            this._rightSynEdControl.FirstLine = 0;
            this._rightSynEdControl.HorizontalOffset = 0;
            this._rightSynEdControl.MultiSelect = false;
            this._rightSynEdControl.Name = "_rightSynEdControl";
            this._rightSynEdControl.Overwrite = false;
            this._rightSynEdControl.PaintReadOnlyState = true;
            this._rightSynEdControl.SelectedText = null;
            this._rightSynEdControl.Selection = new Selection[0];
            this._rightSynEdControl.SingleLine = false;
            this._rightSynEdControl.SingleLineCueEvenIfFocused = true;
            this._rightSynEdControl.SingleLineCueText = "";
            // 
            // IECEmbeddedDiffViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._splitContainer);
            this.Name = "IECEmbeddedDiffViewer";
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
