namespace PELTELOR.ElreVia.Composer
{
	using System.Diagnostics;

	/// <summary>
	/// Immutable position of one token; Line, Column and Length are shown in the debugger view. No
	/// range check is made, so a negative or overlong length is stored as given.
	/// </summary>
	[DebuggerDisplay("Ln {Line} Col {Column} Len {Length}")]
	public class TokPos : ITokPos
	{
		public TokPos(int iStartOffset, int iLine, int iCol, int iLen)
		{
			m_iStartOffset = iStartOffset;
			m_iLine = iLine;
			m_iCol = iCol;
			m_iLen = iLen;
		}

		#region ITokPos Members

		/// <summary>
		/// Offset im originalen Eingabestring, wo das Token anfängt
		/// </summary>
		public int StartOffset
		{
			get { return m_iStartOffset; }
		}

		/// <summary>
		/// Zeilennummer, in der das Token anfängt
		/// </summary>
		public int Line
		{
			get { return m_iLine; }
		}

		/// <summary>
		/// Spaltenoffset in der Eingabezeile, in der das Token anfängt
		/// </summary>
		public int Column
		{
			get { return m_iCol; }
		}

		/// <summary>
		/// Länge des Tokens
		/// </summary>
		public int Length
		{
			get { return m_iLen; }
		}

		#endregion

		private int m_iStartOffset;
		private int m_iLine;
		private int m_iCol;
		private int m_iLen;
	}
}
