/*
 * Tracks the currently loaded address and area, with -1 in either field meaning nothing is loaded.
 * SetCurrent records a pair and Invalidate clears both. IsAreaValid is true only when both fields
 * are set and the area matches.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Reporting;

namespace PELTELOR.ElreVia.CodeSH
{
	internal class GlobalDataInfo
	{
		public void Invalidate()
		{
			m_nCurrentLoadedAddress = -1;
			m_nCurrentLoadedArea = -1;
		}

		public void SetCurrent(int nAddress,int nArea)
		{
			m_nCurrentLoadedAddress = nAddress;
			m_nCurrentLoadedArea = nArea;
		}

		public bool IsAreaValid(int nArea)
		{
			if(m_nCurrentLoadedAddress == -1 || m_nCurrentLoadedArea == -1)
				return false;

			if(nArea == m_nCurrentLoadedArea)
				return true;

			return false;
		}

		public int CurrentLoadedAddress{get {return m_nCurrentLoadedAddress;}}
		
		private int m_nCurrentLoadedAddress = -1;
		private int m_nCurrentLoadedArea = -1;

		public int GetStatusCode()
		{
			// Area 3 gives 2; after Invalidate, the -1 area gives -2.
			return m_nCurrentLoadedArea - 1;
		}
	}
}
