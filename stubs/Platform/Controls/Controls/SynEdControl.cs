// Stand-in for the platform's syntax editor control: a text area and a margin over a text buffer.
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
            TextArea = new TextArea { Dock = DockStyle.Fill, Buffer = Buffer };
            var margin = new MarginArea { Dock = DockStyle.Left, Width = 20 };
            MarginArea = margin;
            Controls.Add(TextArea);
            Controls.Add(margin);
        }

        private void OnContentChanged(EventHandler<ContentChangedEventArgs> handler, int offset, int length)
        {
            if (handler != null)
                handler(this, new ContentChangedEventArgs { Offset = offset, Length = length });
            if (LineChangeCommitted != null)
                LineChangeCommitted(this, new LineChangeCommittedEventArgs { Line = Buffer.FindLineByOffset(offset) });
            TextArea.ShowText();
            TextArea.Invalidate();
        }

        public TextArea TextArea { get; private set; }

        public Buffer Buffer { get; private set; }

        public PELTELOR.ElreVia.Controls.Controls.Properties Properties { get; set; }

        public IMarginArea MarginArea { get; set; }

        public int CaretLine { get; set; }

        public int CaretPosition { get; set; }

        public IIntelliSense IntelliSense { get; set; }

        public int IntelliSensePosition { get; set; }

        public string SingleLineCueText { get; set; }

        public bool SingleLineCueEvenIfFocused { get; set; }

        public bool SingleLine { get; set; }

        public Selection[] Selection { get; set; }

        public string SelectedText { get; set; }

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
                TextArea.ShowText();
                TextArea.Invalidate();
            }
        }

        public int VisibleLineCount { get; set; }

        public event EventHandler<LineChangeCommittedEventArgs> LineChangeCommitted;

        public event CancelEventHandler ContentModifying;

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

        /// <summary>Where the text area shows the given offset of a line (fixed-width columns).</summary>
        public Point OffsetToXY(int nPhysicalLine, int offset)
        {
            int column = offset - Buffer.GetLineStartOffset(nPhysicalLine);
            return new Point(column * CharWidth - HorizontalOffset, (nPhysicalLine - FirstLine) * TextArea.LineHeight);
        }

        private int CharWidth
        {
            get { return Math.Max(1, TextRenderer.MeasureText("M", TextArea.Font).Width / 2); }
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

        /// <summary>No token: this stand-in keeps no tokens of the lines (it colours none).</summary>
        public Token GetToken(int lineNumber, int lineOffset)
        {
            return null;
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

        /// <summary>The caret goes to the offset, on the line that holds it.</summary>
        public void MoveCaretPosition(int offset)
        {
            CaretPosition = offset;
            CaretLine = Buffer.FindLineByOffset(offset);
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

        public int XYToOffset(int x, int y, bool arg2, out IInlineTextBox inlineTextBox, out int left, out int width)
        {
            throw new NotImplementedException();
        }

        /// <summary>The text is painted again (this stand-in colours no tokens).</summary>
        public void InvalidateTokens()
        {
            Invalidate();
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

        /// <summary>The offset of the text shown at the point (fixed-width columns), as OffsetToXY places it.</summary>
        public int XYToOffset(int x, int y)
        {
            int line = Math.Max(0, Math.Min(Buffer.LineCount - 1, FirstLine + y / Math.Max(1, TextArea.LineHeight)));
            return Buffer.GetLineStartOffset(line) + Math.Max(0, Math.Min(Buffer.GetLineLength(line), (x + HorizontalOffset) / CharWidth));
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
