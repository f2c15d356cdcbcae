/*
 * Exception that records a lower and an upper array bound exactly as passed and returns them
 * through GetLowerBound and GetUpperBound. The constructor does not check their order, and no
 * message is set.
 */
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.Table.Exceptions
{
	internal sealed class ReverseArrayBoundsException : ApplicationException
	{
		#region Fields
		private int m_LowerBound;
		private int m_UpperBound;
		#endregion

		#region Constructors

		internal ReverseArrayBoundsException(int iLowerBound, int iUpperBound)
		{
			m_LowerBound = iLowerBound;
			m_UpperBound = iUpperBound;
		}
		#endregion
		
		#region Functions
		internal int GetLowerBound()
		{
			return m_LowerBound;
		}

		internal int GetUpperBound()
		{
			return m_UpperBound;
		}
		#endregion
	}
}
