/*
 * Sorts object guids by the Index of their meta-object stubs, then case-insensitively by name,
 * then by the guids themselves, so two different objects never compare equal. bDescending negates
 * the result. Both guids must exist in the project, since each comparison fetches their stubs.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Orders sibling objects by their index below their parent (objects without one by name),
	/// descending when asked.
	/// </summary>
	class IndexComparerForObjectGuids : IComparer<Guid>
	{
		private readonly ObjectManager _objectMgr;
		private readonly int _nProjectHandle;
		private readonly bool _bDescending;

		public IndexComparerForObjectGuids(ObjectManager objectMgr, int nProjectHandle, bool bDescending)
		{
			if (null == objectMgr)
				throw new ArgumentNullException("objectMgr");
			_objectMgr = objectMgr;
			_nProjectHandle = nProjectHandle;
			_bDescending = bDescending;
		}

		public int Compare(Guid x, Guid y)
		{
			IMetaObjectStub stubX = _objectMgr.GetMetaObjectStub(_nProjectHandle, x);
			IMetaObjectStub stubY = _objectMgr.GetMetaObjectStub(_nProjectHandle, y);
			int n = stubX.Index.CompareTo(stubY.Index);
			if (0 == n)
				n = string.Compare(stubX.Name, stubY.Name, StringComparison.OrdinalIgnoreCase);
			if (0 == n)
				n = x.CompareTo(y);
			return _bDescending ? -n : n;
		}
	}
}
