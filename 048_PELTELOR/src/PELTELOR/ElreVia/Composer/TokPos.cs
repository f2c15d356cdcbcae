/*
 * Immutable source position of a token: start offset into the input string, line, column and
 * length, all set once in the constructor.
 */
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    [System.Diagnostics.DebuggerDisplay("Ln {Line} Col {Column} Len {Length}")]
    public class TokPos : ITokPos
    {
        private int m_iStartOffset;

        private int m_iLine;

        private int m_iCol;

        private int m_iLen;

        /// <summary>
        /// Nothing is checked here. The token constructors validate offset and length against the
        /// input, and Substring then uses them as a zero-based index and a count.
        /// </summary>
        public TokPos(int iStartOffset, int iLine, int iCol, int iLen)
        {
            m_iStartOffset = iStartOffset;
            m_iLine = iLine;
            m_iCol = iCol;
            m_iLen = iLen;
        }

        public int StartOffset
        {
            get
            {
                return m_iStartOffset;
            }
        }

        public int Line
        {
            get
            {
                return m_iLine;
            }
        }

        public int Column
        {
            get
            {
                return m_iCol;
            }
        }

        public int Length
        {
            get
            {
                return m_iLen;
            }
        }


    }
}
