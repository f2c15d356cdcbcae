/*
 * Holds one attribute of an SFC element in four fields, which are what gets serialized, under the
 * names in the attributes. These are its own id, the id of the element it belongs to, a guid
 * saying which attribute it is, and its value.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CommonUtility.GenericValue;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// A named value of an SFC element (its name, comment, actions, times, flags).
	/// </summary>
	[Serializable]
	public class SFCAttribute : GenericObject2, ISFCAttribute
	{
		[DefaultSerialization("Id")]
		protected long _lId;
		[DefaultSerialization("IdParent")]
		protected long _lIdParent;
		[DefaultSerialization("AttributeId")]
		protected Guid _attributeId;
		[DefaultSerialization("Value")]
		protected IGenericValue _value;

		public long Id
		{
			get { return _lId; }
			set { _lId = value; }
		}

		public long IdParent
		{
			get { return _lIdParent; }
			set { _lIdParent = value; }
		}

		public Guid AttributeId
		{
			get { return _attributeId; }
			set { _attributeId = value; }
		}

		public IGenericValue Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}
