using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Base of the SFC elements that hold others: a segment its elements, a branch its segments, a
	/// step its action associations. A child's IdParent is the container's Id.
	/// </summary>
	[Serializable]
	public abstract class SFCContainer : SFCElement, ISFCContainer
	{
		[DefaultSerialization("Children")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		protected LList<ISFCSegmentElement> _children = new LList<ISFCSegmentElement>();

		public override long Id
		{
			get { return base.Id; }
			set
			{
				base.Id = value;
				foreach (SFCItem child in _children)
					child.IdParent = value;
			}
		}

		public int Count
		{
			get { return _children.Count; }
		}

		public ISFCSegmentElement Get(int idx)
		{
			return _children[idx];
		}

		public void Insert(int idx, ISFCSegmentElement item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			((SFCItem)item).IdParent = Id;
			_children.Insert(idx, item);
		}

		public void Append(ISFCSegmentElement item)
		{
			Insert(_children.Count, item);
		}

		public void Remove(int idx)
		{
			_children.RemoveAt(idx);
		}
	}
}
