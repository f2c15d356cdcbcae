/*
 * Captures one node of a structured view for a copy stream. It records the node's object guid, its
 * parent guids, name, index and path, plus a cloned object and cloned properties taken from the
 * node's meta-object at construction. Every field carries a serialization attribute. Apart from
 * the internal setter of ParentSVNodeGuid, nothing changes after construction.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// A copied object with its name, properties and place in the structured view it came from.
	/// </summary>
	[TypeGuid("{5A7E3C91-2B4D-4F68-A0E1-7C9B8D6F4E23}")]
	[StorageVersion("3.3.0.0")]
	class SVObjectStreamEntry : GenericObject, ISVObjectStreamEntry, IPSObjectStreamEntry
	{
		[DefaultSerialization("ObjectGuid")]
		private Guid _objectGuid;

		[DefaultSerialization("ParentSVNodeGuid")]
		private Guid _parentSVNodeGuid;

		[DefaultSerialization("SrcParentSVNodeGuid")]
		private Guid _srcParentSVNodeGuid;

		[DefaultSerialization("IsRoot")]
		private bool _bRoot;

		[DefaultSerialization("Name")]
		private string _stName;

		[DefaultSerialization("Index")]
		private int _nIndex;

		[DefaultSerialization("Path")]
		private string[] _path = new string[0];

		[DefaultSerialization("Object")]
		private IObject _object;

		[DefaultSerialization("Properties")]
		private IObjectProperty[] _properties = new IObjectProperty[0];

		/// <summary>
		/// Takes no node, so the fields keep their initializers: Path and Properties are empty
		/// arrays rather than null, and the guids are Guid.Empty.
		/// </summary>
		private SVObjectStreamEntry()
		{
		}

		public SVObjectStreamEntry(ISVNode node, bool bRoot, string[] path)
		{
			IMetaObject metaObject = node.GetObjectToRead();
			_objectGuid = node.ObjectGuid;
			// A node without a parent records Guid.Empty. The source parent starts equal to it and
			// keeps that value when ParentSVNodeGuid is later reassigned.
			_parentSVNodeGuid = null != node.Parent ? node.Parent.ObjectGuid : Guid.Empty;
			_srcParentSVNodeGuid = _parentSVNodeGuid;
			_bRoot = bRoot;
			_stName = metaObject.Name;
			_nIndex = node.Index;
			_path = path;
			// Object and properties hold the results of Clone, not the meta-object's own
			// instances.
			_object = (IObject)metaObject.Object.Clone();
			_properties = Array.ConvertAll(metaObject.Properties, p => (IObjectProperty)p.Clone());
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public bool IsRoot
		{
			get { return _bRoot; }
		}

		public Guid ParentSVNodeGuid
		{
			get { return _parentSVNodeGuid; }
			internal set { _parentSVNodeGuid = value; }
		}

		/// <summary>The parent in the view the object was copied from.</summary>
		public Guid SrcParentSVNodeGuid
		{
			get { return _srcParentSVNodeGuid; }
		}

		public string Name
		{
			get { return _stName; }
		}

		public int Index
		{
			get { return _nIndex; }
		}

		public string[] Path
		{
			get { return _path; }
		}

		public IObject Object
		{
			get { return _object; }
		}

		public IObjectProperty[] Properties
		{
			get { return _properties; }
		}
	}
}
