using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// An object being pasted: a copy of an object of the stream with its new guid, name and parent.
	/// </summary>
	class PastedObject : IPastedObject2
	{
		private readonly SVObjectStreamEntry _entry;
		private IObjectProperty[] _properties;

		public PastedObject(SVObjectStreamEntry entry, Guid objectGuid, Guid parentSVNodeGuid)
		{
			if (null == entry)
				throw new ArgumentNullException("entry");
			_entry = entry;
			ObjectGuid = objectGuid;
			ParentSVNodeGuid = parentSVNodeGuid;
			Name = entry.Name;
			Object = (IObject)entry.Object.Clone();
			_properties = entry.Properties.Select(p => (IObjectProperty)p.Clone()).ToArray();
		}

		public SVObjectStreamEntry Entry
		{
			get { return _entry; }
		}

		public Guid ObjectGuid { get; private set; }

		public string Name { get; set; }

		public Guid ParentSVNodeGuid { get; set; }

		public IObject Object { get; set; }

		public IObjectProperty[] Properties
		{
			get { return _properties; }
		}

		public Guid OldObjectGuid
		{
			get { return _entry.ObjectGuid; }
		}

		public Guid OldParentSVNodeGuid
		{
			get { return _entry.SrcParentSVNodeGuid; }
		}

		public Guid SrcParentSVNodeGuid
		{
			get { return _entry.SrcParentSVNodeGuid; }
		}

		public int SrcChildIndex
		{
			get { return _entry.Index; }
		}

		/// <summary>The index below the parent where a paste handler wants the object (048's
		/// module tree sets it); the paste itself does not read it yet.</summary>
		public int PastePosition { get; set; }

		public void ChangeName(string stName)
		{
			Name = stName;
		}

		public void RemoveProperty(Guid propertyGuid)
		{
			_properties = _properties.Where(p =>
			{
				TypeGuidAttribute typeGuid = TypeGuidAttribute.FromObject(p);
				return null == typeGuid || typeGuid.Guid != propertyGuid;
			}).ToArray();
		}
	}
}
