/*
 * Hands out consecutive addresses: the first call returns the start value, and each later call
 * returns one more.
 */
namespace PELTELOR.ElreVia.Composer
{
	using PELTELOR.ElreVia.Utilities;

	class ComAddrAllocator : IComAddrAllocator
	{
		uint m_uiCur;

		public ComAddrAllocator(uint uiStart)
		{
			m_uiCur = uiStart;
		}

		#region IComAddrAllocator Members

		public uint Allocate()
		{
			uint res = m_uiCur;
			m_uiCur++;
			return res;
		}

		#endregion
	}
}
