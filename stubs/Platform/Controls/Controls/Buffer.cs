// Stand-in for the platform's text buffer of the syntax editor control: the text, its lines,
// marks, and edits grouped into compound actions, which undo and redo take back and do again.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class Buffer
    {
        private string _text = string.Empty;

        private readonly List<MarkRange> _marks = new List<MarkRange>();

        private int _compoundDepth;

        /// <summary>An insertion or removal of text at an offset.</summary>
        private sealed class Edit
        {
            public bool Inserted;
            public int Offset;
            public string Text;
        }

        private readonly List<List<Edit>> _undo = new List<List<Edit>>(), _redo = new List<List<Edit>>();

        private List<Edit> _compound;

        private bool _bReplaying;

        /// <summary>Called before each change; setting the flag cancels the change.</summary>
        internal Func<bool> Modifying;

        /// <summary>Called after text was inserted (offset, length) or removed (offset, length).</summary>
        internal Action<int, int> Inserted, Removed;

        public ITokenMarker TokenMarker { get; set; }

        public bool ReadOnly { get; set; }

        public bool Dirty { get; set; }

        public int Length
        {
            get { return _text.Length; }
        }

        public int LineCount
        {
            get
            {
                int n = 1;
                foreach (char c in _text)
                    if (c == '\n')
                        n++;
                return n;
            }
        }

        public string Text
        {
            get { return _text; }
        }

        public string GetText(int offset, int length)
        {
            return _text.Substring(offset, length);
        }

        public int GetLineStartOffset(int line)
        {
            int offset = 0;
            for (int i = 0; i < line; i++)
            {
                int n = _text.IndexOf('\n', offset);
                if (n < 0)
                    throw new ArgumentOutOfRangeException("line");
                offset = n + 1;
            }
            return offset;
        }

        public int GetLineEndOffset(int line)
        {
            int start = GetLineStartOffset(line);
            int n = _text.IndexOf('\n', start);
            return n < 0 ? _text.Length : n;
        }

        /// <summary>Length of the line without its line break.</summary>
        public int GetLineLength(int line)
        {
            return GetLineEndOffset(line) - GetLineStartOffset(line);
        }

        public string GetLineText(int line)
        {
            return GetText(GetLineStartOffset(line), GetLineLength(line));
        }

        public int FindLineByOffset(int offset)
        {
            int line = 0;
            for (int i = 0; i < offset && i < _text.Length; i++)
                if (_text[i] == '\n')
                    line++;
            return line;
        }

        public void Insert(int offset, string text)
        {
            if (string.IsNullOrEmpty(text) || (Modifying != null && Modifying()))
                return;
            _text = _text.Insert(offset, text.Replace("\r\n", "\n"));
            Record(true, offset, text.Replace("\r\n", "\n"));
            Dirty = true;
            if (Inserted != null)
                Inserted(offset, text.Replace("\r\n", "\n").Length);
        }

        public void Remove(int offset, int length)
        {
            if (length <= 0 || (Modifying != null && Modifying()))
                return;
            Record(false, offset, _text.Substring(offset, length));
            _text = _text.Remove(offset, length);
            Dirty = true;
            if (Removed != null)
                Removed(offset, length);
        }

        /// <summary>Replaces the whole text without asking, as loading does; another text starts without history.</summary>
        internal void SetText(string text)
        {
            string newText = (text ?? string.Empty).Replace("\r\n", "\n");
            if (newText != _text)
                ClearUndoHistory();
            _text = newText;
        }

        /// <summary>An edit goes into the history, into the open compound action where there is one.</summary>
        private void Record(bool bInserted, int offset, string text)
        {
            if (_bReplaying)
                return;
            _redo.Clear();
            var edit = new Edit { Inserted = bInserted, Offset = offset, Text = text };
            if (_compound != null)
            {
                _compound.Add(edit);
                return;
            }
            var edits = new List<Edit> { edit };
            _undo.Add(edits);
            if (_compoundDepth > 0)
                _compound = edits;
        }

        internal bool CanUndo
        {
            get { return !ReadOnly && _undo.Count > 0; }
        }

        internal bool CanRedo
        {
            get { return !ReadOnly && _redo.Count > 0; }
        }

        /// <summary>Takes back the last edit or compound action; gives the offset where it was.</summary>
        internal int Undo()
        {
            return Replay(_undo, _redo, true);
        }

        /// <summary>Does the last edit taken back again; gives the offset after it.</summary>
        internal int Redo()
        {
            return Replay(_redo, _undo, false);
        }

        private int Replay(List<List<Edit>> from, List<List<Edit>> to, bool bBack)
        {
            List<Edit> edits = from[from.Count - 1];
            from.RemoveAt(from.Count - 1);
            int offset = 0;
            _bReplaying = true;
            try
            {
                for (int i = 0; i < edits.Count; i++)
                {
                    Edit edit = edits[bBack ? edits.Count - 1 - i : i];
                    if (edit.Inserted != bBack)
                    {
                        Insert(edit.Offset, edit.Text);
                        offset = edit.Offset + edit.Text.Length;
                    }
                    else
                    {
                        Remove(edit.Offset, edit.Text.Length);
                        offset = edit.Offset;
                    }
                }
            }
            finally
            {
                _bReplaying = false;
            }
            to.Add(edits);
            return offset;
        }

        public MarkRange AddMark(int offset, int length)
        {
            var mark = new MarkRange { Offset = offset, Length = length };
            _marks.Add(mark);
            return mark;
        }

        public void RemoveMark(int offset, int length)
        {
            _marks.RemoveAll(m => m.Offset == offset && m.Length == length);
        }

        public void BeginCompoundAction()
        {
            _compoundDepth++;
        }

        public void EndCompoundAction()
        {
            if (_compoundDepth > 0 && --_compoundDepth == 0)
                _compound = null;
        }

        public void ClearUndoHistory()
        {
            _undo.Clear();
            _redo.Clear();
            _compound = null;
        }
        public PELTELOR.ElreVia.Core.Objects.IFoldHandler FoldHandler { get; set; }

        public bool InsideCompoundAction { get; set; }

        public int GetFoldLevel(int line)
        {
            throw new System.NotImplementedException();
        }

        public int GetIndentForLine(int line)
        {
            throw new System.NotImplementedException();
        }
    }
}
