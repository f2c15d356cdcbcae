#region using directives

#endregion

namespace PELTELOR.ElreVia.DravoTec
{
	/// <summary>
	/// Holds the currently loaded address and area.
	/// </summary>
	internal class GlobalDataInfo
	{
		public GlobalDataInfo()
		{
		}

		/// <summary>
		/// Invalidate all infos
		/// </summary>
		public void Invalidate()
		{
			m_nCurrentLoadedAddress = -1;
			m_nCurrentLoadedArea = -1;
		}

		/// <summary>
		/// Einstellen des Status in der lokalen Variable
		/// </summary>
		/// <param name="nAddress">the loaded address</param>
		/// <param name="nArea">the loaded area</param>
		public void SetCurrent( int nAddress, int nArea )
		{
			m_nCurrentLoadedAddress = nAddress;
			m_nCurrentLoadedArea = nArea;
		}

		/// <summary>
		/// Check if our Parameters are valid for the specified Area.
		/// </summary>
		/// <param name="nArea">the area id.</param>
		/// <returns>true=valid, false=otherwise</returns>
		public bool IsAreaValid( int nArea )
		{
			// Both fields must differ from -1; SetCurrent with either value -1 leaves the
			// parameters invalid for every area.
			if (m_nCurrentLoadedAddress == -1 || m_nCurrentLoadedArea == -1)
				return false;

			// Check the Area
			if (nArea == m_nCurrentLoadedArea)
				return true;

			return false;
		}

		public int CurrentLoadedAddress { get { return m_nCurrentLoadedAddress; } }

		public int GetStatusCode()
		{
			// Area 3 gives 2; after Invalidate the area is -1, so the result is -2.
			return m_nCurrentLoadedArea - 1;
		}

		/// <summary>
		/// -1 marks "nothing loaded" and is the state until SetCurrent is called.
		/// </summary>
		private int m_nCurrentLoadedAddress = -1;
		private int m_nCurrentLoadedArea = -1;

	}
}
