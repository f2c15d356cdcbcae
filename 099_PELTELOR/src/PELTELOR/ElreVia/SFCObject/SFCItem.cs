/*
 * Gives each chart item a serialized id and the id of the item that holds it.
 * SFCImplementationObject hands the next free id to items still at 0, and containers and elements
 * keep their children's and attributes' IdParent equal to their own Id. The static arrays are the
 * input assistant categories that the element kinds offer.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Base of the items of a sequential function chart: an id unique in its implementation and
	/// the id of the item that holds it.
	/// </summary>
	[Serializable]
	public abstract class SFCItem : GenericObject2, ISFCSegmentElement
	{
		/// <summary>
		/// These three offer no categories, but as empty arrays rather than null.
		/// </summary>
		internal static readonly IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_ACTIONS = new IInputAssistantCategory[0];
		internal static readonly IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_TIMES = new IInputAssistantCategory[0];
		internal static readonly IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_TRANS = new IInputAssistantCategory[0];
		internal static readonly IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_JUMPS = { new SFCJumpLabelsInputAssistantCategory() };
		internal static readonly IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_QUALIFIERS = { new QualifierInputAssistantCategory() };

		[DefaultSerialization("Id")]
		[StorageVersion("3.3.0.0")]
		protected long _lId;
		[DefaultSerialization("IdParent")]
		[StorageVersion("3.3.0.0")]
		protected long _lIdParent;

		/// <summary>
		/// It is virtual so that elements and containers, when given a new id, also rewrite the
		/// IdParent of their attributes and children. An id of 0 means none has been assigned yet.
		/// </summary>
		public virtual long Id
		{
			get { return _lId; }
			set { _lId = value; }
		}

		public long IdParent
		{
			get { return _lIdParent; }
			set { _lIdParent = value; }
		}

		public abstract void Accept(ISFCElementVisitor sfcvisitor);
	}
}
