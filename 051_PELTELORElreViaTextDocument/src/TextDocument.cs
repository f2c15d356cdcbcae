/*
 * Keeps the characters in a gap-buffer Content and each line's end offset, ID and tag in LineInfo.
 * Insert and Remove change the characters first, then count the '\n' characters in the changed
 * span and pass that count, the start line and the length to LineInfo, so the two stores stay in
 * step. Line breaks are normalized to '\n' on input, and the last line's end offset lies one past
 * Length. Public edits raise TextDocumentEdited, and TextLines saves and restores the document
 * line by line.
 */
#region Using Directives

using System;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

#endregion

namespace PELTELOR.ElreVia.TextDocument
{
	#region TextDocument
	
    [TypeGuid("{F3878285-8E4F-490b-BB1B-9ACBB7EB04DB}")]
    [StorageVersion("3.3.0.0")]
	public class TextDocument : GenericObject2, ITextDocument2
	{
		#region ITextDocument Members

        public event EventHandler TextDocumentEdited;

        /// <summary>
        /// Call this before Insert, AppendEmptyLine or setting Text with non-empty text, because
        /// those generate line IDs and LineInfo throws InvalidOperationException without a
        /// generator. Setting it also fills in missing IDs and replaces duplicate ones.
        /// </summary>
        public void SetUniqueIdGenerator(IUniqueIdGenerator idGen)
        {
            _lineInfo.SetUniqueIdGenerator(idGen);
        }

	    public void Insert(int nOffset, string stText)
		{
			InternalInsert(nOffset, stText, true);
            // The event is raised even when the normalized text is empty and nothing changed.
            OnTextDocumentEdited(EventArgs.Empty);
		}

        public void AppendEmptyLine(long nLineId)
        {
            Insert(Length, "\n");            
            // The inserted '\n' creates a new empty last line, and its generated ID is then
            // replaced by the caller's ID.
            _lineInfo.SetLineId(LineCount - 1, nLineId);
        }

        private void InternalInsert(int nOffset, string stText, bool bGenerateLineIds)
        {
            if (stText == null)
            {
                throw new ArgumentNullException("stText");
            }
            if (nOffset < 0 || nOffset > _content.Length)
            {
                throw new ArgumentOutOfRangeException("nOffset");
            }

            // "\r\n" is replaced first so that a Windows break becomes a single '\n'; the other
            // order would turn "a\r\nb" into "a\n\nb".
            stText = stText.Replace("\r\n", "\n");
            stText = stText.Replace("\r", "\n");
            int nLength = stText.Length;
            if (nLength == 0)
            {
                return;
            }
            _content.Insert(nOffset, stText);
            // _tempList collects the position of each '\n' relative to the inserted text. For
            // "x\ny\n" it holds 1 and 3, which LineInfo turns into end offsets nOffset+2 and
            // nOffset+4.
            _tempList.Clear();
            for (int i = 0; i < nLength; i++)
            {
                if (stText[i] == '\n')
                {
                    _tempList.Add(i);
                }
            }
            // LineInfo still describes the text before this insert, so the start line is found in
            // the old layout.
            int nStartLine = _lineInfo.FindLineByOffset(nOffset);
            int nNumLines = _tempList.Count;
            _lineInfo.Insert(nStartLine, nOffset, nNumLines, nLength, _tempList, bGenerateLineIds);
        }

        public int Length
        {
            get
            {
                return _content.Length;
            }
        }

        public string GetLineText(int nLine)
        {
            if (nLine < 0 || nLine >= _lineInfo.LineCount)
            {
                throw new ArgumentOutOfRangeException("nLine");
            }
            return GetText(GetLineStartOffset(nLine), GetLineLength(nLine));
        }

        public int GetLineEndOffset(int nLine) 
        {
            if (nLine < 0 || nLine >= _lineInfo.LineCount)
            {
                throw new ArgumentOutOfRangeException("nLine");
            }
            return _lineInfo.GetLineEndOffset(nLine);
        }

        public void Remove(int nOffset, int nLength)
        {
            if (nOffset < 0 || nLength < 0 || nOffset + nLength > _content.Length)
            {
                throw new ArgumentOutOfRangeException("nOffset, nLength");
            }
            if (nLength == 0)
            {
                return;
            }

            int nStartLine = _lineInfo.FindLineByOffset(nOffset);
            // The text is read before removal so the deleted '\n' characters can be counted; that
            // count is the number of lines that vanish. For example, removing "b\nc" from "ab\ncd"
            // merges two lines into "ad".
            string stText = _content.GetText(nOffset, nLength);
            int nNumLines = 0;
            for (int i = 0; i < nLength; i++)
            {
                if (stText[i] == '\n')
                {
                    nNumLines++;
                }
            }
            _content.Remove(nOffset, nLength);
            _lineInfo.Remove(nStartLine, nOffset, nNumLines, nLength);
            OnTextDocumentEdited(EventArgs.Empty);
        }
      
        public int FindLineByOffset(int nOffset)
        {
            if (nOffset < 0 || nOffset > Length)
            {
                throw new ArgumentOutOfRangeException("nOffset");
            }
            return _lineInfo.FindLineByOffset(nOffset);
        }

        public int GetLineStartOffset(int nLine)
        {
            if (nLine < 0 || nLine >= _lineInfo.LineCount)
            {
                throw new ArgumentOutOfRangeException("nLine");
            }
            if (nLine == 0)
            {
                return 0;
            }
            // End offsets include the line break, so a line starts exactly where the previous one
            // ends.
            return _lineInfo.GetLineEndOffset(nLine - 1);
        }

	    public string GetText(int nOffset, int nLength)
		{
            if (nOffset < 0 || nLength < 0 || nOffset + nLength > _content.Length)
            {
                throw new ArgumentOutOfRangeException("nOffset, nLength");
            }
            return _content.GetText(nOffset, nLength);
		}

        public int GetLineLength(int nLine)
        {
            return GetLineEndOffset(nLine) - GetLineStartOffset(nLine) - 1;
        }

        public string Text
        {
            get
            {
                return GetText(0, Length);
            }
            set
            {
                // Replacing goes through Remove followed by Insert, so TextDocumentEdited can fire
                // twice and the inserted lines receive generated IDs.
                Remove(0, Length);
                Insert(0, value);
            }
        }

        public int LineCount
        {
            get
            {
                return _lineInfo.LineCount;
            }
        }

        public int FindLineById(long nLineId)
        {
            return _lineInfo.FindLineById(nLineId);
        }

        public IArchivable GetLineTag(int nLine)
        {
            if (nLine < 0 || nLine >= _lineInfo.LineCount)
            {
                throw new ArgumentOutOfRangeException("nLine");
            }
            return _lineInfo.GetLineTag(nLine);
        }

        public void SetLineTag(int nLine, IArchivable value)
        {
            if (nLine < 0 || nLine >= _lineInfo.LineCount)
            {
                throw new ArgumentOutOfRangeException("nLine");
            }
            _lineInfo.SetLineTag(nLine, value);
        }

        public long GetLineId(int nLine)
        {
            if (nLine < 0 || nLine >= _lineInfo.LineCount)
            {
                throw new ArgumentOutOfRangeException("nLine");
            }
            return _lineInfo.GetLineId(nLine);
        }

        #endregion

        #region Text and IDs for serialization

        [DefaultSerialization("TextLines"), DefaultDuplication(DuplicationMethod.Shared), StorageVersion("3.3.0.0")]
	    public TextLine[] TextLines
	    {
            get
            {
                int nLines = LineCount;
                TextLine[] lines = new TextLine[nLines];
                for (int i = 0; i < nLines; i++)
                {
                    lines[i] = new TextLine();
                    lines[i]._nId = GetLineId(i);
                    lines[i]._tag = GetLineTag(i);
                    lines[i]._stText = GetLineText(i).Trim('\r', '\n');
                }
                return lines;
            }
            set
            {
                // Clearing goes through Text, which raises edit events; the AppendLine calls below
                // raise none.
                Text = String.Empty;
                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        // Each entry except the last is followed by '\n', so entry i lands in line
                        // i; the entries "a" and "b" yield "a\nb". A null or empty array leaves
                        // one empty line.
                        AppendLine(value[i]._stText, i == value.Length - 1);
                        SetLineId(i, value[i]._nId);
                        SetLineTag(i, value[i]._tag);
                    }
                }
            }
	    }

        private void AppendLine(string stText, bool bLastLine)
        {
            stText = stText.Trim('\r', '\n');
            // Breaks inside a saved line become '_', so each entry adds no more than one line.
            stText = stText.Replace('\r', '_');
            stText = stText.Replace('\n', '_');
            if (!bLastLine) 
            {
                stText += '\n';
            }            
            // No IDs are generated here because TextLines sets each ID right after this call;
            // until then new lines hold the invalid ID.
            InternalInsert(Length, stText, false);
        }

        public void SetLineId(int nLine, long nId)
        {
            if (nLine < 0 || nLine >= _lineInfo.LineCount)
            {
                throw new ArgumentOutOfRangeException("nLine");
            }
            _lineInfo.SetLineId(nLine, nId);
        }

        #endregion

        #region Implementation

        protected virtual void OnTextDocumentEdited(System.EventArgs e)
        {
            if (TextDocumentEdited != null)
            {
                TextDocumentEdited(this, e);
            }
        }
                
        private LineInfo _lineInfo = new LineInfo();
        private Content _content = new Content();
        /// <summary>
        /// Reused by every InternalInsert for newline positions and cleared at the start of each
        /// call.
        /// </summary>
        private LList<int> _tempList = new LList<int>();
        
        #endregion
    }
    #endregion
}
