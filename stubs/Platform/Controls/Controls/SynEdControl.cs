// Stand-in for the platform's syntax editor control: a text area and a margin over a text buffer.
// The text area shows the lines, the selection and the caret; typing, the caret keys and the mouse
// edit and select, and the standard edit operations (select all, copy, cut, paste, delete, undo,
// redo; also as Ctrl+A, C, X, V, Z, Y) work on the selection through the clipboard and the buffer.
// A line the user edits is committed (LineChangeCommitted) when the caret leaves it.
using System;
using System.ComponentModel;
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
            Buffer = new Buffer();
            Properties = new Properties();
            Buffer.Modifying = () =>
            {
                var e = new CancelEventArgs();
                if (ContentModifying != null)
                    ContentModifying(this, e);
                return e.Cancel || Buffer.ReadOnly;
            };
            Buffer.Inserted = (offset, length) => OnContentChanged(ContentInserted, offset, length);
            Buffer.Removed = (offset, length) => OnContentChanged(ContentRemoved, offset, length);
            TextArea = new TextArea { Dock = DockStyle.Fill };
            var margin = new MarginArea { Dock = DockStyle.Left, Width = 20 };
            MarginArea = margin;
            Controls.Add(TextArea);
            Controls.Add(margin);
        }

        private void OnContentChanged(EventHandler<ContentChangedEventArgs> handler, int offset, int length)
        {
            if (handler != null)
                handler(this, new ContentChangedEventArgs { Offset = offset, Length = length });
            TextArea.Invalidate();
        }

        public TextArea TextArea { get; private set; }

        public Buffer Buffer { get; private set; }

        public PELTELOR.ElreVia.Controls.Controls.Properties Properties { get; set; }

        public IMarginArea MarginArea { get; set; }

        public int CaretLine { get; set; }

        public int CaretPosition { get; set; }

        /// <summary>Where the selection that the caret keys and the mouse extend begins.</summary>
        private int _anchor;

        /// <summary>The line the user edits: its change is committed when the caret leaves it (-1: none).</summary>
        private int _changedLine = -1;

        public IIntelliSense IntelliSense { get; set; }

        public int IntelliSensePosition { get; set; }

        public string SingleLineCueText { get; set; }

        public bool SingleLineCueEvenIfFocused { get; set; }

        public bool SingleLine { get; set; }

        public Selection[] Selection { get; set; }

        /// <summary>The text of the selection; set, it replaces the selection, or goes in at the caret.</summary>
        public string SelectedText
        {
            get
            {
                int start, end;
                GetSelectionRange(out start, out end);
                return Buffer.GetText(start, end - start);
            }
            set { ReplaceSelection(value ?? string.Empty); }
        }

        public bool PaintReadOnlyState { get; set; }

        public bool Overwrite { get; set; }

        public bool MultiSelect { get; set; }

        public int HorizontalOffset { get; set; }

        public int FirstLine { get; set; }

        public bool ControlReturnForNewline { get; set; }

        public bool AcceptsTab { get; set; }

        public bool AcceptsEscape { get; set; }

        public bool AcceptsEnter { get; set; }

        public event EventHandler ScrollHorizontally;

        public event EventHandler ScrollVertically;

        public float ZoomFactor { get; set; }

        public event EventHandler CaretUpdate;

        public bool ShowZoomButtons { get; set; }

        public event EventHandler TextAreaContextMenu;

        public event EventHandler<ContentChangedEventArgs> ContentRemoved;

        public event EventHandler<ContentChangedEventArgs> ContentInserted;

        public int SelectionCount { get; set; }

        public override string Text
        {
            get { return Buffer.Text; }
            set
            {
                Buffer.SetText(value);
                TextArea.Invalidate();
            }
        }

        public int VisibleLineCount { get; set; }

        public event EventHandler<LineChangeCommittedEventArgs> LineChangeCommitted;

        public event CancelEventHandler ContentModifying;

        public bool CanSelectAll
        {
            get { return Buffer.Length > 0; }
        }

        public bool CanDelete
        {
            get { return !Buffer.ReadOnly && (HasSelection || CaretPosition < Buffer.Length); }
        }

        public bool CanPaste
        {
            get { return !Buffer.ReadOnly && Clipboard.ContainsText(); }
        }

        public bool CanCopy
        {
            get { return HasSelection; }
        }

        public bool CanCut
        {
            get { return !Buffer.ReadOnly && HasSelection; }
        }

        public bool CanRedo
        {
            get { return Buffer.CanRedo; }
        }

        public bool CanUndo
        {
            get { return Buffer.CanUndo; }
        }

        private bool HasSelection
        {
            get
            {
                int start, end;
                GetSelectionRange(out start, out end);
                return end > start;
            }
        }

        /// <summary>The selected range of offsets, or the caret's empty range.</summary>
        internal void GetSelectionRange(out int start, out int end)
        {
            Selection selection = Selection != null && Selection.Length > 0 ? Selection[0] : null;
            start = Math.Min(Buffer.Length, selection == null ? CaretPosition : Math.Min(selection.Start, selection.End));
            end = Math.Min(Buffer.Length, selection == null ? CaretPosition : Math.Max(selection.Start, selection.End));
        }

        /// <summary>Selects from the anchor to the caret (none when they meet) and shows the caret.</summary>
        private void Select(int anchor, int caret)
        {
            anchor = Math.Max(0, Math.Min(anchor, Buffer.Length));
            caret = Math.Max(0, Math.Min(caret, Buffer.Length));
            SetSelection(anchor == caret ? null : new RangeSelection(Math.Min(anchor, caret), Math.Max(anchor, caret)));
            _anchor = anchor;
            MoveCaretPosition(caret);
            int visible = Math.Max(1, TextArea.Height / TextArea.LineHeight);
            if (CaretLine < FirstLine || CaretLine >= FirstLine + visible)
                FirstLine = Math.Max(0, CaretLine < FirstLine ? CaretLine : CaretLine - visible + 1);
            TextArea.Invalidate();
        }

        /// <summary>The text typed or pasted takes the place of the selection.</summary>
        private void ReplaceSelection(string text)
        {
            int start, end;
            GetSelectionRange(out start, out end);
            int length = Buffer.Length;
            Buffer.BeginCompoundAction();
            try
            {
                Buffer.Remove(start, end - start);
                Buffer.Insert(start, text);
            }
            finally
            {
                Buffer.EndCompoundAction();
            }
            int caret = start + Math.Max(0, Buffer.Length - length + end - start);
            if (_changedLine < 0)
                _changedLine = Buffer.FindLineByOffset(start);
            Select(caret, caret);
        }

        /// <summary>The caret keys move the caret (with Shift they select), the others edit; true when the key was taken.</summary>
        internal bool HandleKey(Keys keyData)
        {
            bool bShift = (keyData & Keys.Shift) != 0;
            int position = Math.Min(CaretPosition, Buffer.Length);
            int line = Buffer.FindLineByOffset(position), column = position - Buffer.GetLineStartOffset(line);
            int caret;
            switch (keyData & ~Keys.Shift)
            {
                case Keys.Left: caret = position - 1; break;
                case Keys.Right: caret = position + 1; break;
                case Keys.Home: caret = Buffer.GetLineStartOffset(line); break;
                case Keys.End: caret = Buffer.GetLineEndOffset(line); break;
                case Keys.Up:
                case Keys.Down:
                    line = (keyData & ~Keys.Shift) == Keys.Up ? line - 1 : line + 1;
                    if (line < 0 || line >= Buffer.LineCount)
                        return true;
                    caret = Buffer.GetLineStartOffset(line) + Math.Min(column, Buffer.GetLineLength(line));
                    break;
                case Keys.Control | Keys.Home: caret = 0; break;
                case Keys.Control | Keys.End: caret = Buffer.Length; break;
                case Keys.Back:
                    if (!HasSelection && position > 0)
                        Select(position, position - 1);
                    ReplaceSelection(string.Empty);
                    return true;
                case Keys.Delete: if (CanDelete) Delete(); return true;
                case Keys.Enter:
                case Keys.Tab:
                    if (SingleLine)
                        return false;
                    ReplaceSelection((keyData & ~Keys.Shift) == Keys.Enter ? "\n" : "\t");
                    return true;
                case Keys.Control | Keys.A: if (CanSelectAll) SelectAll(); return true;
                case Keys.Control | Keys.C: if (CanCopy) Copy(); return true;
                case Keys.Control | Keys.X: if (CanCut) Cut(); return true;
                case Keys.Control | Keys.V: if (CanPaste) Paste(); return true;
                case Keys.Control | Keys.Z: if (CanUndo) Undo(); return true;
                case Keys.Control | Keys.Y: if (CanRedo) Redo(); return true;
                default: return false;
            }
            Select(bShift ? _anchor : caret, caret);
            return true;
        }

        /// <summary>A character typed goes in at the caret.</summary>
        internal void Type(char c)
        {
            if (!Buffer.ReadOnly)
                ReplaceSelection(c.ToString());
        }

        /// <summary>A click puts the caret at the point (with Shift or while dragging it selects).</summary>
        internal void PlaceCaret(int x, int y, bool bExtend)
        {
            int offset = XYToOffset(x, y);
            Select(bExtend ? _anchor : offset, offset);
        }

        public event EventHandler MarginContextMenu;

        public event EventHandler ZoomFactorChanged;

        public event EventHandler<QueryTextToDropEventArgs> TextAreaQueryTextToDrop;

        public event EventHandler<BeginDragDropEventArgs> TextAreaBeginDragDrop;

        public event EventHandler VisiblePartChanged;

        /// <summary>Where the text area shows the given offset of a line (fixed-width columns).</summary>
        public Point OffsetToXY(int nPhysicalLine, int offset)
        {
            int column = offset - Buffer.GetLineStartOffset(nPhysicalLine);
            return new Point(column * TextArea.ColumnWidth - HorizontalOffset, (nPhysicalLine - FirstLine) * TextArea.LineHeight);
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

        /// <summary>The tokens of the line from the offset on: this stand-in scans none, so one token holds the rest of the line.</summary>
        public Token GetToken(int lineNumber, int lineOffset)
        {
            return new Token { Offset = lineOffset, Length = Math.Max(0, Buffer.GetLineLength(lineNumber) - lineOffset) };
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

        /// <summary>Removes the selection, else the character after the caret.</summary>
        public void Delete()
        {
            if (!HasSelection)
                Select(CaretPosition, Math.Min(CaretPosition, Buffer.Length) + 1);
            ReplaceSelection(string.Empty);
        }

        public void SelectAll()
        {
            Select(0, Buffer.Length);
        }

        /// <summary>The caret goes to the offset, on the line that holds it.</summary>
        public void MoveCaretPosition(int offset)
        {
            CaretPosition = offset;
            CaretLine = Buffer.FindLineByOffset(offset);
            int changed = _changedLine;
            if (changed >= 0 && changed != CaretLine)
            {
                _changedLine = -1;
                if (LineChangeCommitted != null)
                    LineChangeCommitted(this, new LineChangeCommittedEventArgs { Line = changed });
            }
            TextArea.Invalidate();
            if (CaretUpdate != null)
                CaretUpdate(this, EventArgs.Empty);
        }

        /// <summary>The selection is the range given, or none for null.</summary>
        public void SetSelection(object s)
        {
            var selection = s as Selection;
            if (selection != null)
            {
                selection.StartLine = Buffer.FindLineByOffset(selection.Start);
                selection.EndLine = Buffer.FindLineByOffset(selection.End);
            }
            Selection = selection == null ? new Selection[0] : new[] { selection };
            SelectionCount = Selection.Length;
        }

        public Point OffsetToXY(int endOffset)
        {
            return OffsetToXY(Buffer.FindLineByOffset(endOffset), endOffset);
        }

        /// <summary>The offset at the point, with the left and width of its column (no inline boxes here).</summary>
        public int XYToOffset(int x, int y, bool arg2, out IInlineTextBox inlineTextBox, out int left, out int width)
        {
            int offset = XYToOffset(x, y);
            inlineTextBox = null;
            left = OffsetToXY(offset).X;
            width = TextArea.ColumnWidth;
            return offset;
        }

        /// <summary>The text is painted again (this stand-in colours no tokens).</summary>
        public void InvalidateTokens()
        {
            Invalidate();
        }

        public void Paste()
        {
            ReplaceSelection(Clipboard.GetText());
        }

        public void Copy()
        {
            Clipboard.SetText(SelectedText);
        }

        public void Cut()
        {
            Copy();
            ReplaceSelection(string.Empty);
        }

        public void Redo()
        {
            int caret = Buffer.Redo();
            Select(caret, caret);
        }

        public void Undo()
        {
            int caret = Buffer.Undo();
            Select(caret, caret);
        }

        /// <summary>The offset of the character nearest to the point of the text area.</summary>
        public int XYToOffset(int x, int y)
        {
            int line = Math.Max(0, Math.Min(Buffer.LineCount - 1, FirstLine + Math.Max(0, y) / TextArea.LineHeight));
            int column = (x + HorizontalOffset + TextArea.ColumnWidth / 2) / TextArea.ColumnWidth;
            return Buffer.GetLineStartOffset(line) + Math.Max(0, Math.Min(column, Buffer.GetLineLength(line)));
        }
        public void SetSelectedText(PELTELOR.ElreVia.Controls.Controls.RangeSelection arg0, string stReplacement)
        {
            throw new System.NotImplementedException();
        }

        public void SetCaretPosition(int nStart, bool arg1)
        {
            throw new System.NotImplementedException();
        }
    }
}
