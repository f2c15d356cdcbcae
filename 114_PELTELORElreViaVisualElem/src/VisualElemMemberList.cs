/*
 * Keeps a visual element's members in a serialized collection plus a hashtable from member Id to
 * member for fast lookup, and ties the members to the owning GenericVisualElem. Add and Insert
 * register a member in both structures and set its owner; the removal methods drop it from both.
 * Each such change asks the owner to invalidate its description tree. SetOwner attaches the list
 * to an element; before that, added members get a null owner and no invalidation happens.
 */
using System.Collections;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
	[TypeGuid("{17E26CD1-BB9B-47fe-A3D5-18FCD63B9C96}")]
	[StorageVersion("3.3.0.0")]
	public class VisualElemMemberList : GenericObject2, IVisualElemMemberList
	{
		[DefaultSerialization("VisualElemMemberList")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.LinkReference)]
		VisualElemMemberCollection			_vecElemMemberList;
		// used to speed up the GetVisualElemMemberByTypeNodeId function below
		Hashtable							m_htIdToElementMember = new Hashtable();
		private GenericVisualElem _owner = null;

		public VisualElemMemberList()
		{
			_vecElemMemberList = new VisualElemMemberCollection();
		}
		#region IVisualMemberList implementation

		public int Count
		{
			get
			{
				return _vecElemMemberList.Count;
			}
		}		
		public int Add(IVisualElemMember visualElemMember)
		{
			// Hashtable.Add throws ArgumentException for an Id already present, so a duplicate is
			// rejected before it reaches the collection or gets an owner. The cast requires the
			// concrete VisualElemMember type.
			m_htIdToElementMember.Add(visualElemMember.Id, visualElemMember);
			((VisualElemMember)visualElemMember).SetOwner(_owner);

			int nResult = _vecElemMemberList.Add(visualElemMember);
			InvalidateOwner();
			return nResult;
		}
		public void Insert(int nIndex, IVisualElemMember visualElemMember)
		{
			m_htIdToElementMember.Add(visualElemMember.Id, visualElemMember);
			((VisualElemMember)visualElemMember).SetOwner(_owner);
			_vecElemMemberList.Insert(nIndex, visualElemMember);
			InvalidateOwner();
		}
		public void Remove(IVisualElemMember visualElemMember)
		{
			// A missing Id is ignored by the hashtable, but the collection's Remove then throws
			// ArgumentException, and the owner is not invalidated.
			m_htIdToElementMember.Remove(visualElemMember.Id);
			_vecElemMemberList.Remove (visualElemMember);
			InvalidateOwner();
		}		
		public void RemoveByTypeNodeId(long id)
		{
			// Walks backwards so RemoveAt does not shift entries still to be visited; every member
			// with the id is removed, and the owner is invalidated even when nothing matched.
			for (int nIndex = _vecElemMemberList.Count - 1; nIndex >= 0; nIndex--)
				if (_vecElemMemberList[nIndex].Id == id)
				{
					m_htIdToElementMember.Remove(id);
					_vecElemMemberList.RemoveAt(nIndex);
				}
			InvalidateOwner();
		}
		public IVisualElemMember GetVisualElemMember(int nIndex)
		{
			return _vecElemMemberList[nIndex];
		}
		public IVisualElemMember GetVisualElemMemberByTypeNodeId(long id)
		{
			if (m_htIdToElementMember.ContainsKey(id))
				return (IVisualElemMember)m_htIdToElementMember[id];
			
			foreach (IVisualElemMember visualElemMember in _vecElemMemberList)
				if (visualElemMember.Id == id)
					return visualElemMember;
			return null;
		}
		public IVisualElemMember this[int nIndex]
		{
			get
			{
				return _vecElemMemberList[nIndex];
			}			
			set 
			{
				// Writes only to the collection; the id map, the new member's owner and the
				// description tree are left as they were.
				_vecElemMemberList[nIndex] = value;
			}
		}
		private int IndexOf(object visualElemMember)
		{
			for (int nIndex=0;nIndex<_vecElemMemberList.Count; nIndex ++)
				if (visualElemMember == _vecElemMemberList[nIndex])
					return nIndex;
			return -1;
		}
		public System.Collections.IEnumerator GetEnumerator()
		{
			return _vecElemMemberList.GetEnumerator();
		}


		#endregion IVisualMemberList implementation

		#region internal methods

		internal void SetOwner(GenericVisualElem genericVisualElem)
		{
            // Sets the owner on every current member; later Add and Insert pass the same owner to
            // new members.
            System.Diagnostics.Debug.Assert(genericVisualElem != null, "genericVisualElem != null");
			_owner = genericVisualElem;
			for (int nIndex = 0; nIndex < _vecElemMemberList.Count; nIndex++)
				((VisualElemMember)_vecElemMemberList[nIndex]).SetOwner(genericVisualElem);
		}
		void InvalidateOwner()
		{
			if (_owner != null)
				_owner.InvalidateDescriptionTree();
		}
		#endregion
	}
}
