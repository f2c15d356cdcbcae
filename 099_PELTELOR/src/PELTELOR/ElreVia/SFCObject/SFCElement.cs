using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Base of the SFC elements: the attributes that the attribute factories gave it.
	/// </summary>
	[Serializable]
	public abstract class SFCElement : SFCItem, ISFCElement
	{
		[DefaultSerialization("Attributes")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		protected LList<ISFCAttribute> _attributes = new LList<ISFCAttribute>();

		public override long Id
		{
			get { return base.Id; }
			set
			{
				base.Id = value;
				foreach (SFCAttribute attribute in _attributes)
					attribute.IdParent = value;
			}
		}

		public IEnumerable<ISFCAttribute> Attributes
		{
			get { return _attributes; }
		}

		public ISFCAttribute Name
		{
			get { return GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_NAME); }
		}

		public ISFCAttribute Comment
		{
			get { return GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_COMMENT); }
		}

		public virtual string VariableName
		{
			get { return null; }
		}

		public virtual string GetVariableType(string stNamespace)
		{
			return null;
		}

		/// <summary>The input assistant categories offered for the name of the element.</summary>
		public virtual IInputAssistantCategory[] InputAssistantCategories
		{
			get { return null; }
		}

		public virtual IInputAssistantCategory[] GetInputAssistantCategories(Guid guidAttribute)
		{
			if (guidAttribute == SFCAttributeFactory.GUID_ATTRIBUTE_NAME)
				return InputAssistantCategories;
			return null;
		}

		/// <summary>The attribute with this id; null when the element has none.</summary>
		public ISFCAttribute GetAttribute(Guid attributeId)
		{
			foreach (ISFCAttribute attribute in _attributes)
			{
				if (attribute.AttributeId == attributeId)
					return attribute;
			}
			return null;
		}

		public ISFCAttribute GetMandatoryAttribute(Guid attributeId)
		{
			ISFCAttribute attribute = GetAttribute(attributeId);
			if (attribute == null)
				throw new InvalidOperationException("Missing attribute " + attributeId.ToString("B"));
			return attribute;
		}

		/// <summary>Adds the attributes that the element does not hold yet (null adds none).</summary>
		public void AddAttributes(ISFCAttribute[] attributes)
		{
			if (attributes == null)
				return;
			foreach (SFCAttribute attribute in attributes)
			{
				if (GetAttribute(attribute.AttributeId) != null)
					continue;
				attribute.IdParent = Id;
				_attributes.Add(attribute);
			}
		}
	}
}
