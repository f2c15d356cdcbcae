using System;

namespace PELTELOR.ElreVia.TextDocument
{
    /// <summary>
    /// Implementation of the text in a text editor.
    /// The class uses a gap to implement an efficient
    /// management of text edits.
    /// </summary>
    internal class Content
    {
        public int Length
        {
            get
            {
                return _nLength;
            }
        }

        #region Text access

        public string GetText(int nStart, int nLength)
        {
            if (nStart >= _nGapStart)
            {
                // The whole range lies after the gap, so skip the gap width.
                return new string(_text, nStart + _nGapEnd - _nGapStart, nLength);
            }
            if (nStart + nLength <= _nGapStart)
            {
                return new string(_text, nStart, nLength);
            }
            // The range spans the gap and is joined from both sides.
            return new string(_text, nStart, _nGapStart - nStart) + 
                new string(_text, _nGapEnd, nStart + nLength - _nGapStart);
        }

        #endregion

        #region Manipulation commands

        /// <summary>
        /// Insert a text at an arbitrary position.
        /// </summary>
        /// <param name="nStart">Start offset for insertion</param>
        /// <param name="stText">Text to be inserted.</param>
        public void Insert(int nStart, string stText)
        {
            int nLength = stText.Length;
            MoveGapStart(nStart);
            // A gap that is too small is reopened with 1024 spare characters after the new text.
            // E.g. length 100, inserting 10 at 40: the tail of 60 moves to 1074 and ends at 1134,
            // within capacity.
            if (_nGapEnd - _nGapStart < nLength)
            {
                EnsureCapacity(_nLength + nLength + 1024);
                MoveGapEnd(nStart + nLength + 1024);
            }
            stText.CopyTo(0, _text, nStart, nLength);
            _nGapStart += nLength;
            _nLength += nLength;
        }

        /// <summary>
        /// Set the contents without copy behavior. Note that this method may change its arguments.
        /// </summary>
        /// <param name="text">New text. </param>
        /// <param name="nLength">Legth of new text.</param>
        public void SetContent(char[] text, int nLength)
        {
            // The array is taken over, not copied. The gap is empty, so the next non-empty insert
            // has to reopen one.
            _text = text;
            _nGapStart = 0;
            _nGapEnd = 0;
            _nLength = nLength;
        }

        public void Remove(int nStart, int nLength)
        {
            MoveGapStart(nStart);
            // Removal only widens the gap; removed characters are neither copied nor cleared.
            _nGapEnd += nLength;
            _nLength -= nLength;
        }

        #endregion

        #region Gap management

        /// <summary>
        /// Moves the gap to a new start offset
        /// </summary>
        /// <param name="nNewStart">New start position of the gap.</param>
        private void MoveGapStart(int nNewStart)
        {
            // The gap width stays the same; only the characters the gap passes over are copied.
            int nNewEnd = _nGapEnd + nNewStart - _nGapStart;

            if (nNewStart > _nGapStart) 
            {
                Array.Copy(_text, _nGapEnd, _text, _nGapStart, nNewStart - _nGapStart);
            }
            else if (nNewStart < _nGapStart)
            {
                Array.Copy(_text, nNewStart, _text, nNewEnd, _nGapStart - nNewStart);
            }
            _nGapStart = nNewStart;
            _nGapEnd = nNewEnd;
        }

        /// <summary>
        /// Moves the gap by moving text from future gap to old gap.
        /// </summary>
        /// <param name="nNewEnd">New end position of gap</param>
        private void MoveGapEnd(int nNewEnd)
        {
            Array.Copy(_text, _nGapEnd, _text, nNewEnd, _nLength - _nGapStart);
            _nGapEnd = nNewEnd;
        }

        /// <summary>
        /// Increase the capacity of the gap buffer if needed. This will move the gap.
        /// </summary>
        /// <param name="nCapacity">Needed minimum capacity of buffer</param>
        private void EnsureCapacity(int nCapacity)
        {
            if (nCapacity >= _text.Length)
            {
                char[] newText = new char[2 * nCapacity];
                // Copies up to the physical end of the tail, gap included, so all positions stay
                // valid. The buffer never shrinks.
                Array.Copy(_text, 0, newText, 0, _nLength + _nGapEnd - _nGapStart);
                _text = newText;
            }
        }

        #endregion

        #region Implementation (gap buffer)

        /// <summary>
        /// Text before the gap is _text[0.._nGapStart) and the rest starts at _nGapEnd. _nLength
        /// excludes the gap.
        /// </summary>
        private int _nGapStart;
        private int _nGapEnd;
        private char[] _text = new char[1024];
        private int _nLength;

        #endregion
    }
}
