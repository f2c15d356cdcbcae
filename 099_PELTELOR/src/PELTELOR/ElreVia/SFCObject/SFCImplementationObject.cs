using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// The implementation of a POU or action in SFC: its root segment, the attribute categories and
	/// descriptions of the attribute factories, and the ids of its items (unique in it, so that a
	/// position names one element or attribute).
	/// </summary>
	[Serializable]
	public class SFCImplementationObject : GenericObject2, ISFCImplementationObject
	{
		public const long ID_VOID = -1;

		[DefaultSerialization("Root")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		protected SFCSegment _root = new SFCSegment();
		[DefaultSerialization("LastId")]
		[StorageVersion("3.3.0.0")]
		protected long _lLastId;
		[DefaultDuplication(DuplicationMethod.Reference)]
		private IObject _owner;
		private LList<ISFCAttributeCategory> _categories;
		private LList<ISFCAttributeDescription> _descriptions;

		public long IDVOID
		{
			get { return ID_VOID; }
		}

		/// <summary>The root segment of the chart.</summary>
		public ISFCSegment Root
		{
			get { return _root; }
		}

		public IObject OwnerObject
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public ISFCAttributeCategory[] Categories
		{
			get
			{
				AddCategoriesAndAttributes();
				return _categories.ToArray();
			}
		}

		/// <summary>Reads the categories and attribute descriptions of all attribute factories once.</summary>
		public void AddCategoriesAndAttributes()
		{
			if (_descriptions != null)
				return;
			_categories = new LList<ISFCAttributeCategory>();
			_descriptions = new LList<ISFCAttributeDescription>();
			foreach (ISFCAttributeFactory factory in APEnvironment.SFCAttributeFactories)
			{
				ISFCAttributeCategory[] categories = factory.CreateCategories();
				if (categories != null)
					_categories.AddRange(categories);
				ISFCAttributeDescription[] descriptions = factory.CreateAttributeDescriptions();
				if (descriptions != null)
					_descriptions.AddRange(descriptions);
			}
		}

		public ISFCAttributeDescription GetAttributeDescription(Guid attributeId)
		{
			AddCategoriesAndAttributes();
			foreach (ISFCAttributeDescription desc in _descriptions)
			{
				if (desc.Id == attributeId)
					return desc;
			}
			return null;
		}

		/// <summary>Gives each item and attribute without an id (0) the next free one.</summary>
		public void AssignIds()
		{
			AssignIds(_root);
		}

		private void AssignIds(SFCItem item)
		{
			if (item.Id == 0)
				item.Id = ++_lLastId;
			SFCElement element = item as SFCElement;
			if (element != null)
			{
				foreach (SFCAttribute attribute in element.Attributes)
				{
					if (attribute.Id == 0)
						attribute.Id = ++_lLastId;
				}
			}
			foreach (SFCItem child in Children(item))
				AssignIds(child);
		}

		private static LList<SFCItem> Children(SFCItem item)
		{
			LList<SFCItem> children = new LList<SFCItem>();
			SFCContainer container = item as SFCContainer;
			if (container != null)
			{
				for (int i = 0; i < container.Count; i++)
					children.Add((SFCItem)container.Get(i));
			}
			SFCMacro macro = item as SFCMacro;
			if (macro != null)
				children.Add((SFCItem)macro.GetSegment());
			return children;
		}

		public object FindItem(long id)
		{
			return FindItem(_root, id);
		}

		private static object FindItem(SFCItem item, long id)
		{
			if (item.Id == id)
				return item;
			SFCElement element = item as SFCElement;
			if (element != null)
			{
				foreach (ISFCAttribute attribute in element.Attributes)
				{
					if (attribute.Id == id)
						return attribute;
				}
			}
			foreach (SFCItem child in Children(item))
			{
				object found = FindItem(child, id);
				if (found != null)
					return found;
			}
			return null;
		}

		public ISFCElement GetElement(object item)
		{
			ISFCAttribute attribute = item as ISFCAttribute;
			if (attribute != null)
				return FindItem(attribute.IdParent) as ISFCElement;
			return item as ISFCElement;
		}

		/// <summary>The text of the attribute at the position (the name of an element there); null when none is.</summary>
		public string GetPositionText(long nPosition)
		{
			object item = FindItem(nPosition);
			ISFCAttribute attribute = item as ISFCAttribute;
			if (attribute == null && item is ISFCElement)
				attribute = ((ISFCElement)item).Name;
			return attribute != null && attribute.Value != null ? attribute.Value.Value : null;
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			string stText = GetPositionText(nPosition);
			if (stText != null)
				nLength = stText.Length;
			return stText;
		}

		public override void BeforeSerialize()
		{
			base.BeforeSerialize();
			AssignIds();
		}
	}
}
