using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TextDocument
{
    /// <summary>
    /// Document information about lines. This class is used for efficient implementation where
    /// the data is managed in a special gap-buffer.
    ///
    /// Modifying text in a textbox means that mainly data after the text cursor is affected.
    /// Data before the text cursor location has to be moved only incrementally. Therefore 
    /// data is stored in a gap buffer and not like in classical textboxes where 
    /// the textarea has to be shifted around. 
    /// </summary>
    [TypeGuid("{6900BA2A-1594-40c5-A85E-C67342274D01}")]
    [StorageVersion("3.3.0.0")]
    public class LineInfo : GenericObject2
    {
        #region Methods

        public void SetUniqueIdGenerator(IUniqueIdGenerator idGen)
        {
            if (idGen == null)
            {
                throw new ArgumentNullException("idGen");
            }
            _idGen = idGen;
            AssureIdConsistency();
        }

        /// <summary>
        /// The first pass reserves existing IDs with the generator and then gives ID-less lines
        /// new IDs. The second pass gives later duplicates fresh IDs, so the first line holding
        /// an ID keeps it.
        /// </summary>
        private void AssureIdConsistency()
        {
            Debug.Assert(_idGen != null);
            // generate missing IDs
            for (int i = 0; i < LineCount; i++)
            {
                long nId = GetLineId(i);
                if (nId != ID_INVALID)
                {
                    _idGen.Use(nId);
                }
            }
            for (int i = 0; i < LineCount; i++)
            {
                if (GetLineId(i) == ID_INVALID)
                {
                    SetLineId(i, _idGen.GetNext(true));
                }
            }
            // fix duplicate IDs
            LHashSet<long> ids = new LHashSet<long>();
            for (int i = 0; i < LineCount; i++)
            {
                long nId = GetLineId(i); 
                if (ids.Contains(nId)) 
                {
                    nId = _idGen.GetNext(true);
                    // Skips a generated ID that an earlier line already holds.
                    while (ids.Contains(nId))
                    {
                        nId = _idGen.GetNext(true);
                    }
                    SetLineId(i, nId);
                }
                ids.Add(nId);
            }
            _cachedLineIds = null;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the number of lines.
        /// </summary>
        public int LineCount
        {
            get
            {
                return _nLineCount;
            }
        }

        /// <summary>
        /// Given a document offset, returns the line containing it. An offset at the end of a line
        /// (behind its line break) belongs to the next line.
        /// </summary>
        /// <param name="nOffset">Document offset</param>
        /// <returns>
        /// Line number.
        /// </returns>
        public int FindLineByOffset(int nOffset)
        {
            // Binary search over end offsets. An offset equal to a line end belongs to the next
            // line: for "ab\ncd" (ends 3 and 6), offsets 0-2 give line 0 and 3-5 give line 1. The
            // result stays below LineCount because the last end is one past the text length.
            int nLeft = 0;
            int nRight = _nLineCount - 1;
            while (true)
            {
                switch (nRight - nLeft)
                {
                    case 0: 
                        if (GetLineEndOffset(nLeft) <= nOffset)
                        {
                            return nLeft + 1;
                        }
                        return nLeft;
                    case 1: 
                        if (GetLineEndOffset(nLeft) <= nOffset)
                        {
                            if (GetLineEndOffset(nRight) <= nOffset)
                            {
                                return nRight + 1;
                            }
                            return nRight;
                        }
                        return nLeft;
                }
                int nCand = (nLeft + nRight) / 2;
                int nAt = GetLineEndOffset(nCand);
                if (nAt == nOffset)
                {
                    return nCand + 1;
                }
                if (nAt < nOffset)
                {
                    nLeft = nCand + 1;
                }
                else
                {
                    nRight = nCand - 1;
                }
            }
        }

        /// <summary>
        /// Returns the document offset of the end of a line (including the line break) in a document.
        /// </summary>
        /// <param name="nLine">Line number.</param>
        /// <returns>Document offset of the end of the line (including the line break).</returns>
        public int GetLineEndOffset(int nLine)
        {
            // Lines from _nGapLine on store offsets without the pending shift _nGapWidth.
            if (_nGapLine != -1 && nLine >= _nGapLine)
            {
                return _endOffsets[nLine] + _nGapWidth;
            }
            return _endOffsets[nLine];
        }

        /// <summary>
        /// Returns the id of the specified line.
        /// </summary>
        /// <param name="nLine">Line number.</param>
        /// <returns>Id of the line.</returns>
        public long GetLineId(int nLine)
        {
            return _lineIds[nLine];
        }

        /// <summary>
        /// Returns the tag of the specified line.
        /// </summary>
        /// <param name="nLine">Line number.</param>
        /// <returns>Tag of the line.</returns>
        public IArchivable GetLineTag(int nLine)
        {
            return _lineTags[nLine];
        }

        /// <summary>
        /// Set the line tag.
        /// </summary>
        /// <param name="nLine">Line number.</param>
        /// <param name="tag">New tag.</param>
        public void SetLineTag(int nLine, IArchivable tag)
        {
            if (_nGapLine != -1 && nLine >= _nGapLine)
            {
                MoveGap(nLine + 1, 0);
            }
            _lineTags[nLine] = tag;
        }

        /// <summary>
        /// Set the id of a line.
        /// </summary>
        /// <param name="nLine">Line number.</param>
        /// <param name="nId">New id of line.</param>
        internal void SetLineId(int nLine, long nId)
        {
            if (_nGapLine != -1 && nLine >= _nGapLine)
            {
                MoveGap(nLine + 1, 0);
            }
            _lineIds[nLine] = nId;
            _cachedLineIds = null;
        }

        public int FindLineById(long nId)
        {
            // Only IDs seen in the last scan hit the cache. A miss rescans every line, so an
            // absent ID costs a full scan each time and returns -1. With duplicate IDs the last
            // line wins.
            if (_cachedLineIds != null && _cachedLineIds.ContainsKey(nId))
            {
                return _cachedLineIds[nId];
            }
            _cachedLineIds = new LDictionary<long, int>();
            int nLine = -1;
            for (int i = 0; i < _nLineCount; i++)
            {
                _cachedLineIds[_lineIds[i]] = i;
                if (_lineIds[i] == nId)
                {
                    nLine = i;
                }
            }
            return nLine;
        }
        #endregion

        #region Changing size

        /// <summary>
        /// Insert a number of lines. This method may allocate new arrays.
        /// </summary>
        /// <param name="nStartLine">First line number of inserted text. When there is a row inserted
        /// for example into "abc" at character 1 the startline is 0 for "a" etc.</param>
        /// <param name="nOffset">Offset of first character of text to insert.</param>
        /// <param name="nNumLines">Number of lines that have been inserted. When inserting a single 
        /// newline this is equal to 1, even if that would mean that a single line becomes two lines.</param>
        /// <param name="nLength">Length of text.</param>
        /// <param name="endOffsets">Relative offsets inside the text to be inserted. Calculated like
        /// offsets measured from nOffset, but without regarding it. Must have at least nNumLines elements 
        /// of information</param>
        public void Insert(int nStartLine, int nOffset, int nNumLines, int nLength, IList<int> endOffsets, bool bGenerateLineIds)
        {
            if (bGenerateLineIds && _idGen == null)
            {
                throw new InvalidOperationException("Unique ID generator not available.");
            }

            // Lines after the inserted breaks keep their stored offsets and are shifted by nLength
            // through the gap.
            int nNewGapLine = nStartLine + nNumLines;
            // Flush the gap so all stored end offsets are absolute before arrays shift and
            // _endOffsets[nStartLine - 1] is compared below.
            MoveGap(-1, 0);

            /* insert into line arrays */
            if (nNumLines > 0)
            {
                _nLineCount += nNumLines;
                // Arrays keep at least one slot beyond LineCount and grow to 2*(LineCount+1).
                if (_endOffsets.Length <= _nLineCount)
                {
                    int[] newOffsets = new int[2 * (_nLineCount + 1)];
                    Array.Copy(_endOffsets, 0, newOffsets, 0, _endOffsets.Length);
                    _endOffsets = newOffsets;
                }
                if (_lineIds.Length <= _nLineCount)
                {
                    long[] newIds = new long[2 * (_nLineCount + 1)];
                    Array.Copy(_lineIds, 0, newIds, 0, _lineIds.Length);
                    _lineIds = newIds;
                }
                if (_lineTags.Length <= _nLineCount)
                {
                    IArchivable[] newLineTags = new IArchivable[2 * (_nLineCount + 1)];
                    Array.Copy(_lineTags, 0, newLineTags, 0, _lineTags.Length);
                    _lineTags = newLineTags;
                }

                // Opens nNumLines slots at nStartLine; the old line nStartLine moves to
                // nNewGapLine.
                Array.Copy(_endOffsets, nStartLine, _endOffsets, nNewGapLine, _nLineCount - nNewGapLine);
                Array.Copy(_lineIds, nStartLine, _lineIds, nNewGapLine, _nLineCount - nNewGapLine);
                Array.Copy(_lineTags, nStartLine, _lineTags, nNewGapLine, _nLineCount - nNewGapLine);

                for (int i = 0; i < nNumLines; i++)
                {
                    long nLineId = ID_INVALID;
                    if (bGenerateLineIds)
                    {
                        Debug.Assert(_idGen != null);
                        nLineId = _idGen.GetNext(true);
                    }

                    bool bInsertAfter;
                    // A single break inside a line splits it: the text before keeps the line's ID
                    // and the part after gets the new one. A break at the line start gives the new
                    // ID to the new empty line, and the existing text keeps its ID.
                    if (nNumLines == 1)
                    {
                        if (nStartLine == 0) // begining of document
                        {
                            bInsertAfter = nOffset != 0;
                        }
                        else
                        {
                            bInsertAfter = nOffset != _endOffsets[nStartLine - 1];
                        }
                    }
                    else
                    {
                        // With several breaks, new IDs go to the first lines and the old ID stays
                        // with the last part.
                        bInsertAfter = false;
                    }

                    // Absolute end in the new text: inserting "x\ny\n" at 10 gives relative
                    // offsets 1 and 3, so the ends are 12 and 14.
                    _endOffsets[nStartLine + i] = nOffset + endOffsets[i] + 1; 
                    if (bInsertAfter)
                    {                        
                        _lineIds[nStartLine + i + 1] = nLineId;
                        _lineTags[nStartLine + i + 1] = null;
                    }
                    else
                    {
                        _lineIds[nStartLine + i] = nLineId;
                        _lineTags[nStartLine + i] = null;
                    }
                }
            }
            else if (GetLineId(nStartLine) == ID_INVALID & bGenerateLineIds)
            {
                Debug.Assert(_idGen != null);
                _lineIds[nStartLine] = _idGen.GetNext(true);
            }

            /* move gap behind the inserted lines */
            MoveGap(nNewGapLine, nLength);
        }


        public void Remove(int nStartLine, int nOffset, int nNumLines, int nLength)
        {
            int nNewGapLine = nStartLine + nNumLines;

            /* remove from line arrays */
            if (nNumLines > 0)
            {
                // Flush so _endOffsets[nStartLine - 1] below is absolute.
                MoveGap(-1, 0);
                _nLineCount -= nNumLines;

                bool bRemoveBefore;
                // Removing one break from inside a line keeps that line's ID and drops the joined
                // line's. Otherwise the IDs from nStartLine on are dropped and the line after the
                // removed breaks keeps its own.
                if (nNumLines == 1)
                {
                    if (nStartLine == 0) // begining of text
                    {
                        bRemoveBefore = nOffset != 0;
                    }
                    else
                    {
                        bRemoveBefore = (nOffset != _endOffsets[nStartLine - 1]);
                    }
                }
                else
                {
                    bRemoveBefore = false;
                }
                
                // The merged line takes the end offset of the last affected line.
                Array.Copy(_endOffsets, nNewGapLine, _endOffsets, nStartLine, _nLineCount - nStartLine);
                if (bRemoveBefore)
                {
                    Array.Copy(_lineIds, nNewGapLine + 1, _lineIds, nStartLine + 1, _nLineCount - nStartLine);
                    Array.Copy(_lineTags, nNewGapLine + 1, _lineTags, nStartLine + 1, _nLineCount - nStartLine);
                }
                else 
                {
                    Array.Copy(_lineIds, nNewGapLine, _lineIds, nStartLine, _nLineCount - nStartLine);
                    Array.Copy(_lineTags, nNewGapLine, _lineTags, nStartLine, _nLineCount - nStartLine);
                }
            }
            // Lines from nStartLine on move back by nLength.
            MoveGap(nStartLine, -nLength);
        }

        /// <summary>
        /// Moves the line from which the pending shift applies. Crossed lines are rewritten so
        /// their absolute offsets stay the same, then nNewGapWidth is added. E.g. gap at line 5
        /// with width 3, moved to 2 with width 4: lines 2-4 store end-3, and every line from 2 on
        /// now reads 4 further. Passing -1 makes all offsets absolute.
        /// </summary>
        private void MoveGap(int nNewGapLine, int nNewGapWidth)
        {
            // Line indexes may shift, so the ID cache is dropped on every move.
            _cachedLineIds = null;

            // With no gap, the old width applies to no line and is simply replaced.
            if (_nGapLine == -1)
            {
                _nGapWidth = nNewGapWidth;
            }
            else 
            {
                if (nNewGapLine == -1)
                {
                    for (int i = _nGapLine; i < _nLineCount; i++)
                    {
                        _endOffsets[i] = GetLineEndOffset(i);
                    }
                    _nGapWidth = nNewGapWidth;
                }
                else if (nNewGapLine < _nGapLine)
                {
                    for (int i = nNewGapLine; i < _nGapLine; i++)
                    {
                        _endOffsets[i] = GetLineEndOffset(i) - _nGapWidth;
                    }
                    _nGapWidth += nNewGapWidth;
                }
                else 
                {
                    for (int i = _nGapLine; i < nNewGapLine; i++)
                    {
                        _endOffsets[i] = GetLineEndOffset(i);
                    }
                    _nGapWidth += nNewGapWidth;
                }
            }

            // Once no line is left behind the gap, the gap is switched off and the width no longer
            // applies.
            if (nNewGapLine == _nLineCount)
            {
                _nGapLine = -1;
            }
            else
            {
                _nGapLine = nNewGapLine;
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// Offsets of line ends, including line breaks themselves.
        /// </summary>
        private int[] _endOffsets = new int[] {1};
        /// <summary>
        /// IDs of lines that have been added at the corresponding offset.
        /// </summary>
        private long[] _lineIds = new long[] {ID_INVALID};
        /// <summary>
        /// Array of tags persistently stored with a line.
        /// </summary>
        private IArchivable[] _lineTags = new IArchivable[1];
        private int _nLineCount = 1; // at least one line

        /// <summary>
        /// First line whose stored end offset has to be corrected by the gap width, or -1.
        /// </summary>
        private int _nGapLine = -1;
        /// <summary>
        /// Offset that is added to end offsets after gap line.
        /// </summary>
        private int _nGapWidth;
        private IUniqueIdGenerator _idGen;
        private LDictionary<long, int> _cachedLineIds;

        /// <summary>
        /// Marks lines without an ID, e.g. lines inserted with ID generation off.
        /// </summary>
        static readonly long ID_INVALID = -1;
        #endregion
    }
}
