/*
 * Keeps an object's children in an editable order by storing a rational ChildIndexProperty on each
 * child. A child's position comes from sorting the children with CompareChildren. AddChild looks
 * at the neighbours of the target position among the other children. It then stores an index
 * below, above or halfway between their indexes, so no other child is rewritten. GetChildIndex and
 * GetChildAt convert between a child GUID and its sorted position.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	internal class HasChildOrderBaseObject : SimpleBaseObject, IOrderedSubObjects
	{
		public HasChildOrderBaseObject(Type tParent, Type[] tChildren)
		: base(tParent, tChildren)
		{
		}

		public HasChildOrderBaseObject(Type tParent, Type[] tChildren, Guid gdNamespace)
		: base(tParent, tChildren, gdNamespace)
		{
		}

		// The child order as earlier versions stored it: RecoverChildOrderCommand reads it into the
		// child indexes and clears it.
		[DefaultSerialization("ChildOrder")]
		[StorageDefaultValue(null)]
		internal System.Collections.ArrayList _ChildOrder;

		// The naming members of IObject: the module instance and the slot (the classes built on this
		// one) declare their own with their interfaces.
		bool IObject.CanRename
		{
			get { return false; }
		}

		bool IObject.CheckName(string stName)
		{
			return false;
		}

		void IObject.HandleRenamed()
		{
		}

		/// <summary>
		/// The requested position plays no part; only the child type decides.
		/// </summary>
		public bool AcceptsChildObject(Type childObjectType, int nIndex)
		{
			return AcceptsChildObject(childObjectType);
		}

		/// <summary>
		/// A position is the count of children that sort strictly before this one, so the children
		/// need no full sort here.
		/// </summary>
		public int GetChildIndex(Guid gdSubObj)
		{
			var mos = OH.GetStub(MetaObject.ProjectHandle, gdSubObj);
			return GetOrderedIndex(OH.EnumChildren(MetaObject), mos, CompareChildren);
		}

		public void AddChild(Guid gdSubObj, int nIndex)
		{
			var nProj = MetaObject.ProjectHandle;
			var iChildrenCountOld = MetaObject.SubObjectGuids.Length;
			var iChildIndex = GetChildIndex(gdSubObj);
			// The child is already where asked (last, when nIndex is -1) and has a stored index,
			// so nothing changes. A child without an index goes on and gets one.
			if (iChildIndex == nIndex || (nIndex == -1 && iChildIndex == iChildrenCountOld - 1)) {
				var mosChild = OH.GetStub(nProj, gdSubObj);
				if (ChildIndexProperty.Has(mosChild))
					return;
			}
			// -1 means append; any other value outside 0 to count-1 returns without change.
			if (nIndex < -1 || nIndex >= iChildrenCountOld)
				return;

			// Neighbours are taken from the other children, so the moved child's own old index
			// never bounds its new one.
			var childGuids = ListH.Create(Fun.Filter((Guid gd) => gd != gdSubObj, MetaObject.SubObjectGuids));
			var iChildCountNew = childGuids.Count;

			Rational rNewIndex = null;

			if (iChildCountNew == 0)
				rNewIndex = new Rational(0);
			else if (nIndex == 0) {
				var mosSuccessor = GetChildAt(0, nProj, childGuids);
				var rIndex = ChildIndexProperty.GetIndex(mosSuccessor);
				if (ReferenceEquals(rIndex, null))
					rNewIndex = new Rational(0);
				else
					rNewIndex = GetPredecessorIndex(rIndex);
			} else if (nIndex == iChildrenCountOld - 1 || nIndex == -1) {
				var mosPredecessor = GetChildAt(iChildCountNew - 1, nProj, childGuids);
				var rIndex = ChildIndexProperty.GetIndex(mosPredecessor);
				if (ReferenceEquals(rIndex, null))
					rNewIndex = new Rational(0);
				else
					rNewIndex = GetSuccessorIndex(rIndex);
			}
			else {
				// The child goes between the other children now at nIndex-1 and nIndex. For
				// example, indexes 1 and 2 give 3/2.
				var mosPredecessor = GetChildAt(nIndex - 1, nProj, childGuids);
				var mosSuccessor = GetChildAt(nIndex, nProj, childGuids);

				Rational rIndexPredecessor = ChildIndexProperty.GetIndex(mosPredecessor);
				Rational rIndexSuccessor = ChildIndexProperty.GetIndex(mosSuccessor);
				if (ReferenceEquals(rIndexPredecessor, null) && ReferenceEquals(rIndexSuccessor, null))
					rNewIndex = new Rational(0);
				else if (ReferenceEquals(rIndexSuccessor, null))
					rNewIndex = GetSuccessorIndex(rIndexPredecessor);
				else if (ReferenceEquals(rIndexPredecessor, null))
					rNewIndex = GetPredecessorIndex(rIndexSuccessor);
				else
					rNewIndex = GetIndexBetween(rIndexPredecessor, rIndexSuccessor);
			}

			// The index is written on the child itself, not on this parent.
			var objChild = OH.ResolveW<IObject>(nProj, gdSubObj);
			if (objChild == null)
				return;
			using ( new CommitWrapper(objChild) ) {
				objChild.MetaObject.AddProperty(new ChildIndexProperty(rNewIndex));
			}
		}

		public void RemoveChild(IMetaObject moRemoved)
		{
			// Stub object in ChildIndex property not updated.
			// Since an index is not tied to an object, there is no need to remove the index.
		}

		public Guid GetChildAt(int nIndex)
		{
			var mos = GetChildAt(nIndex, MetaObject.ProjectHandle, MetaObject.SubObjectGuids);
			return mos.ObjectGuid;
		}

		#region Priv methods
		/// <summary>
		/// Positions refer to the sorted order, not to the order of childGuids; each call sorts all
		/// the children.
		/// </summary>
		private static IMetaObjectStub GetChildAt(int nIndex, int nProj, ICollection<Guid> childGuids)
		{
			if (nIndex < 0 || nIndex >= childGuids.Count)
				throw new ArgumentOutOfRangeException("nIndex");
			var mos = NthElement(
				OH.EnumFromGuids(nProj, childGuids),
				nIndex,
				CompareChildren);
			return mos;
		}

		/// <summary>
		/// Flooring first makes a step from a fraction land on a whole number.
		/// </summary>
		public static Rational GetSuccessorIndex(Rational rIndex)
		{
			return APrec.Floor(rIndex) + new Rational(1);
		}

		public static Rational GetPredecessorIndex(Rational rIndex)
		{
			return APrec.Floor(rIndex) - new Rational(1);
		}

		/// <summary>
		/// Repeated halving gives ever finer values; for example, 1 and 3/2 give 5/4.
		/// </summary>
		public static Rational GetIndexBetween(Rational rIndex1, Rational rIndex2)
		{
			if (ReferenceEquals(rIndex1, null) || ReferenceEquals(rIndex2, null))
				throw new ArgumentNullException("index");
			return (rIndex1 + rIndex2) / 2;
		}

		private static int GetOrderedIndex<T>(IEnumerable<T> ts, T x, Comparison<T> cmp)
		{
			int nIndex = 0;
			foreach (var t in ts) {
                if (cmp(t, x) < 0)
					nIndex++;
			}
			return nIndex;
		}

		private static T NthElement<T>(IEnumerable<T> ts, int iN, Comparison<T> cmp)
		{
			if (iN < 0)
				throw new ArgumentException("iN");
			var sorted = Fun.Sorted(cmp, ts);
			if (iN >= sorted.Count)
				throw new ArgumentException("iN");
			return sorted[iN];
		}

		/// <summary>
		/// Indexed children come before unindexed ones. Equal indexes, or two missing ones, fall
		/// back to GUID order, so no two distinct children compare equal.
		/// </summary>
		private static int CompareChildren(IMetaObjectStub mos1, IMetaObjectStub mos2)
		{
			var rIndex1 = ChildIndexProperty.GetIndex(mos1);
			var rIndex2 = ChildIndexProperty.GetIndex(mos2);
			if (!ReferenceEquals(rIndex1, null) && !ReferenceEquals(rIndex2, null)) {
				int iCmpA = rIndex1.CompareTo(rIndex2);
				if (iCmpA != 0)
					return iCmpA;
				else
					return CmpGuids(mos1, mos2);
			}
			else if (!ReferenceEquals(rIndex1, null))
				return -1;
			else if (!ReferenceEquals(rIndex2, null))
				return 1;
			else
				return CmpGuids(mos1, mos2);
		}

		private static int CmpGuids(IMetaObjectStub mos1, IMetaObjectStub mos2)
		{
			return mos1.ObjectGuid.CompareTo(mos2.ObjectGuid);
		}
		#endregion
	}
}
