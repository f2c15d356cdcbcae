namespace PELTELOR.ElreVia.Trace
{
	using System;
	/// <summary>
	/// Provides data for an event that is raised after a cursor has been moved.
	/// </summary>
	public class EventArgsFCursor : System.EventArgs
	{
		private int m_iNumBefore;
		private int m_iNumNow;
		/// <summary>
		/// Both numbers are stored as given, so a move that leaves the cursor number unchanged
		/// gives NumBefore equal to NumNow.
		/// </summary>
		public EventArgsFCursor(int iNumBefore, int iNumNow)
		{
			m_iNumBefore = iNumBefore;
			m_iNumNow = iNumNow;
		}
		/// <summary>
		/// Gets the cursor number before its move.
		/// </summary>
		public int NumBefore
		{
			get { return this.m_iNumBefore; }
		}
		/// <summary>
		/// Gets the cursor number after its move.
		/// </summary>
		public int NumNow
		{
			get { return this.m_iNumNow; }
		}
	}
}
