// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class SynEdControl : System.Windows.Forms.Control
    {
        public SynEdControl()
        {
        }
        public System.Windows.Forms.IWin32Window TextArea { get; set; }

        public object[] Buffer { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.Properties Properties { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IMarginArea MarginArea { get; set; }

        public int CaretLine { get; set; }

        public int CaretPosition { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IIntelliSense IntelliSense { get; set; }

        public int IntelliSensePosition { get; set; }

        public object Parent { get; set; }

        public string SingleLineCueText { get; set; }

        public bool SingleLineCueEvenIfFocused { get; set; }

        public bool SingleLine { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.Selection[] Selection { get; set; }

        public string SelectedText { get; set; }

        public bool PaintReadOnlyState { get; set; }

        public bool Overwrite { get; set; }

        public string Name { get; set; }

        public bool MultiSelect { get; set; }

        public int HorizontalOffset { get; set; }

        public int FirstLine { get; set; }

        public bool ControlReturnForNewline { get; set; }

        public bool AcceptsTab { get; set; }

        public bool AcceptsEscape { get; set; }

        public bool AcceptsEnter { get; set; }

        public event System.EventHandler ScrollHorizontally;

        public event System.EventHandler ScrollVertically;

        public bool ContainsFocus { get; set; }

        public float ZoomFactor { get; set; }

        public event System.EventHandler CaretUpdate;

        public bool ShowZoomButtons { get; set; }

        public event System.EventHandler TextAreaContextMenu;

        public event System.EventHandler<PELTELOR.ElreVia.Controls.Controls.ContentChangedEventArgs> ContentRemoved;

        public event System.EventHandler<PELTELOR.ElreVia.Controls.Controls.ContentChangedEventArgs> ContentInserted;

        public System.Drawing.Color ForeColor { get; set; }

        public System.Drawing.Color BackColor { get; set; }

        public int SelectionCount { get; set; }

        public string Text { get; set; }

        public int VisibleLineCount { get; set; }

        public event System.EventHandler<PELTELOR.ElreVia.Core.LineChangeCommittedEventArgs> LineChangeCommitted;

        public event System.Action<PELTELOR.ElreVia.Controls.Controls.Buffer, bool> ContentModifying;

        public bool CanSelectAll { get; set; }

        public bool CanDelete { get; set; }

        public bool CanPaste { get; set; }

        public bool CanCopy { get; set; }

        public bool CanCut { get; set; }

        public bool CanRedo { get; set; }

        public bool CanUndo { get; set; }

        public event System.EventHandler MarginContextMenu;

        public event System.EventHandler ZoomFactorChanged;

        public event System.EventHandler<PELTELOR.ElreVia.Controls.Controls.QueryTextToDropEventArgs> TextAreaQueryTextToDrop;

        public event System.EventHandler<PELTELOR.ElreVia.Core.BeginDragDropEventArgs> TextAreaBeginDragDrop;

        public event System.EventHandler VisiblePartChanged;

        public object Width { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IOffsetToXY OffsetToXY(int nPhysicalLine, int offset)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.Token GetToken(int caretPosition)
        {
            throw new System.NotImplementedException();
        }

        public int FindPhysicalLineByScreenLine(int i)
        {
            throw new System.NotImplementedException();
        }

        public int FindScreenLineByOffset(int nPosition)
        {
            throw new System.NotImplementedException();
        }

        public void GotoEndOfLine(bool arg0)
        {
            throw new System.NotImplementedException();
        }

        public void GotoNextLine(bool arg0)
        {
            throw new System.NotImplementedException();
        }

        public void OpenIntelliSense(int caretPosition, PELTELOR.ElreVia.Controls.Controls.IntelliSenseItem[] items)
        {
            throw new System.NotImplementedException();
        }

        public void CloseIntelliSense(bool arg0)
        {
            throw new System.NotImplementedException();
        }

        public void DisplayQuickTip(PELTELOR.ElreVia.Core.LanguageModel.QuickTipData data, int pos)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Controls.Controls.Token GetToken(int lineNumber, int lineOffset)
        {
            throw new System.NotImplementedException();
        }

        public int GetScreenLineStartOffset(int screenLineIndex)
        {
            throw new System.NotImplementedException();
        }

        public string GetSelectedText(PELTELOR.ElreVia.Controls.Controls.Selection selection)
        {
            throw new System.NotImplementedException();
        }

        public void InvalidateLine(int nVirtualLine)
        {
            throw new System.NotImplementedException();
        }

        public void Delete()
        {
            throw new System.NotImplementedException();
        }

        public void SelectAll()
        {
            throw new System.NotImplementedException();
        }

        public void MoveCaretPosition(int length)
        {
            throw new System.NotImplementedException();
        }

        public void SetSelection(object s)
        {
            throw new System.NotImplementedException();
        }

        public object OffsetToXY(int endOffset)
        {
            throw new System.NotImplementedException();
        }

        public int XYToOffset(int x, int y, bool arg2, out PELTELOR.ElreVia.Core.LanguageModel.IInlineTextBox inlineTextBox, out int left, out int width)
        {
            throw new System.NotImplementedException();
        }

        public void InvalidateTokens()
        {
            throw new System.NotImplementedException();
        }

        public void Paste()
        {
            throw new System.NotImplementedException();
        }

        public void Copy()
        {
            throw new System.NotImplementedException();
        }

        public void Cut()
        {
            throw new System.NotImplementedException();
        }

        public void Redo()
        {
            throw new System.NotImplementedException();
        }

        public void Undo()
        {
            throw new System.NotImplementedException();
        }

        public int XYToOffset(int x, int y)
        {
            throw new System.NotImplementedException();
        }
    }
}
