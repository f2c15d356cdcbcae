/*
 * Typed wrapper over CollectionBase for visual element members: Add, Insert, Remove and the
 * indexer cast to and from IVisualElemMember on the inner list. Clone builds a new collection
 * holding the same member objects, so the list is copied while the members are shared.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
	[TypeGuid("{A4B83BEA-3742-489c-9FE8-D96D68DBA7AB}")]
	[StorageVersion("3.3.0.0")]
	public class VisualElemMemberCollection: System.Collections.CollectionBase, 
		ICloneable
	{
		public VisualElemMemberCollection()
		{
		}
		public int Add(IVisualElemMember visualElemMember)
		{
			return List.Add(visualElemMember);
		}
		public void Insert(int nIndex, IVisualElemMember visualElemMember)
		{
			List.Insert(nIndex, visualElemMember);
		}
		public void Remove(IVisualElemMember visualElemMember)
		{
			// The inner list throws ArgumentException when the member is not in the collection.
			List.Remove(visualElemMember);
		}		
		public IVisualElemMember GetVisualElemMember(int nIndex)
		{
			return (IVisualElemMember)List[nIndex];
		}
		public IVisualElemMember this[int nIndex]
		{
			get
			{
				return (IVisualElemMember)List[nIndex];
			}			
			set 
			{
				List[nIndex] = value;
			}
		}
		
		#region ICloneable Members

		public object Clone()
		{
			VisualElemMemberCollection newCollection = new VisualElemMemberCollection();
			foreach(IVisualElemMember visualElemMember in List)
			{
				newCollection.Add(visualElemMember);
			}
			return newCollection;
		}

		#endregion
	}
}
