// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class SynEdControl : Control
    {
        public SynEdControl()
        {
        }
        public IWin32Window TextArea { get; set; }

        public object[] Buffer { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.Properties Properties { get; set; }

        public IMarginArea MarginArea { get; set; }

        public int CaretLine { get; set; }

        public int CaretPosition { get; set; }

        public IIntelliSense IntelliSense { get; set; }

        public int IntelliSensePosition { get; set; }

        public object Parent { get; set; }

        public string SingleLineCueText { get; set; }

        public bool SingleLineCueEvenIfFocused { get; set; }

        public bool SingleLine { get; set; }

        public Selection[] Selection { get; set; }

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

        public event EventHandler ScrollHorizontally;

        public event EventHandler ScrollVertically;

        public bool ContainsFocus { get; set; }

        public float ZoomFactor { get; set; }

        public event EventHandler CaretUpdate;

        public bool ShowZoomButtons { get; set; }

        public event EventHandler TextAreaContextMenu;

        public event EventHandler<ContentChangedEventArgs> ContentRemoved;

        public event EventHandler<ContentChangedEventArgs> ContentInserted;

        public Color ForeColor { get; set; }

        public Color BackColor { get; set; }

        public int SelectionCount { get; set; }

        public string Text { get; set; }

        public int VisibleLineCount { get; set; }

        public event EventHandler<LineChangeCommittedEventArgs> LineChangeCommitted;

        public event Action<PELTELOR.ElreVia.Controls.Controls.Buffer, bool> ContentModifying;

        public bool CanSelectAll { get; set; }

        public bool CanDelete { get; set; }

        public bool CanPaste { get; set; }

        public bool CanCopy { get; set; }

        public bool CanCut { get; set; }

        public bool CanRedo { get; set; }

        public bool CanUndo { get; set; }

        public event EventHandler MarginContextMenu;

        public event EventHandler ZoomFactorChanged;

        public event EventHandler<QueryTextToDropEventArgs> TextAreaQueryTextToDrop;

        public event EventHandler<BeginDragDropEventArgs> TextAreaBeginDragDrop;

        public event EventHandler VisiblePartChanged;

        public object Width { get; set; }

        public IOffsetToXY OffsetToXY(int nPhysicalLine, int offset)
        {
            throw new NotImplementedException();
        }

        public Token GetToken(int caretPosition)
        {
            throw new NotImplementedException();
        }

        public int FindPhysicalLineByScreenLine(int i)
        {
            throw new NotImplementedException();
        }

        public int FindScreenLineByOffset(int nPosition)
        {
            throw new NotImplementedException();
        }

        public void GotoEndOfLine(bool arg0)
        {
            throw new NotImplementedException();
        }

        public void GotoNextLine(bool arg0)
        {
            throw new NotImplementedException();
        }

        public void OpenIntelliSense(int caretPosition, IntelliSenseItem[] items)
        {
            throw new NotImplementedException();
        }

        public void CloseIntelliSense(bool arg0)
        {
            throw new NotImplementedException();
        }

        public void DisplayQuickTip(QuickTipData data, int pos)
        {
            throw new NotImplementedException();
        }

        public Token GetToken(int lineNumber, int lineOffset)
        {
            throw new NotImplementedException();
        }

        public int GetScreenLineStartOffset(int screenLineIndex)
        {
            throw new NotImplementedException();
        }

        public string GetSelectedText(Selection selection)
        {
            throw new NotImplementedException();
        }

        public void InvalidateLine(int nVirtualLine)
        {
            throw new NotImplementedException();
        }

        public void Delete()
        {
            throw new NotImplementedException();
        }

        public void SelectAll()
        {
            throw new NotImplementedException();
        }

        public void MoveCaretPosition(int length)
        {
            throw new NotImplementedException();
        }

        public void SetSelection(object s)
        {
            throw new NotImplementedException();
        }

        public object OffsetToXY(int endOffset)
        {
            throw new NotImplementedException();
        }

        public int XYToOffset(int x, int y, bool arg2, out IInlineTextBox inlineTextBox, out int left, out int width)
        {
            throw new NotImplementedException();
        }

        public void InvalidateTokens()
        {
            throw new NotImplementedException();
        }

        public void Paste()
        {
            throw new NotImplementedException();
        }

        public void Copy()
        {
            throw new NotImplementedException();
        }

        public void Cut()
        {
            throw new NotImplementedException();
        }

        public void Redo()
        {
            throw new NotImplementedException();
        }

        public void Undo()
        {
            throw new NotImplementedException();
        }

        public int XYToOffset(int x, int y)
        {
            throw new NotImplementedException();
        }
    }
}
