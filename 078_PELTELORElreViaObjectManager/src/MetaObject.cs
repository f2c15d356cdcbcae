/*
 * Holds one project object's meta data (guid, parent, name, namespace, time stamp, type names and
 * typed properties) together with a lazily loaded object. The meta data fields are serialized and
 * duplicated through their attributes. The object itself is fetched from the owning Project the
 * first time Object is read, and SetObject attaches it to this meta-object. Type names are stored
 * as strings, so ObjectType can answer for an object that is not loaded or whose type is missing.
 * Property events and loading go through the Project only while its handle is open. A meta-object
 * with handle -1, or one whose project has closed, stays detached and raises no events.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// An object of a project with its meta data. The meta data is stored in the project's ".meta"
	/// entry of the object, the object itself in its ".object" entry; the object is loaded when it
	/// is first asked for.
	/// </summary>
	[TypeGuid("{4C4E0B7C-5E39-4B79-9A3B-7B8E2A4D3F11}")]
	[StorageVersion("3.3.0.0")]
	class MetaObject : GenericObject2, IMetaObject3, IMetaObjectStub3, IDisposable
	{
		#region Fields

		/// <summary>
		/// Not serialized. The archive reader's private constructor leaves it at -1; the other
		/// constructors set it from their argument.
		/// </summary>
		private int _nProjectHandle;

		[DefaultSerialization("ObjectGuid")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		private Guid _objectGuid;

		[DefaultSerialization("ParentObjectGuid")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		private Guid _parentObjectGuid;

		[DefaultSerialization("Name")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		private string _stName;

		[DefaultSerialization("Namespace")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		private Guid _namespace;

		[DefaultSerialization("TimeStamp")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		private long _nTimeStamp;

		/// <summary>"FullName, AssemblyName" of the object's class, so the type is known before the object is loaded.</summary>
		[DefaultSerialization("ObjectType")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		private string _stObjectType;

		[DefaultSerialization("EmbeddedObjectTypes")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string[] _embeddedObjectTypes = new string[0];

		/// <summary>
		/// Keyed by each property's type guid, so this holds at most one property per type.
		/// </summary>
		private LDictionary<Guid, IObjectProperty> _properties = new LDictionary<Guid, IObjectProperty>();

		private IObject _object;
		private bool _bDisposed;

		#endregion

		#region Constructors

		/// <summary>An empty meta-object, to be filled by an archive reader.</summary>
		public MetaObject(int nProjectHandle)
		{
			_nProjectHandle = nProjectHandle;
		}

		/// <summary>Used by the archive reader.</summary>
		private MetaObject()
			: this(-1)
		{
		}

		/// <summary>
		/// SetObject is called with timestamp -1, which leaves the time stamp at 0 and takes type,
		/// namespace and embedded types from obj.
		/// </summary>
		public MetaObject(int nProjectHandle, Guid objectGuid, IObject obj, string stName)
			: this(nProjectHandle)
		{
			if (null == obj)
				throw new ArgumentNullException("obj");
			_objectGuid = objectGuid;
			_stName = stName;
			SetObject(obj, false, -1);
		}

		/// <summary>A meta-object whose object a project source provides.</summary>
		public MetaObject(int nProjectHandle, IProjectSourceNode node, Guid structuredViewGuid)
			: this(nProjectHandle)
		{
			if (null == node)
				throw new ArgumentNullException("node");
			_objectGuid = node.ObjectGuid;
			_parentObjectGuid = node.ParentObjectGuid;
			_stName = node.Name;
			// No object is loaded here; only the type name is recorded. Without a type, ObjectType
			// falls back to UnknownObject until an object is set.
			if (null != node.ObjectType)
				_stObjectType = TypeName(node.ObjectType);
		}

		#endregion

		#region Project access

		private Project Project
		{
			get { return APEnvironment.ObjectMgr.GetProject(_nProjectHandle); }
		}

		private static string TypeName(Type type)
		{
			// For example, class Ns.Cls in assembly Asm gives "Ns.Cls, Asm", with no version,
			// culture or key.
			return type.FullName + ", " + type.Assembly.GetName().Name;
		}

		private static Type ResolveType(string stTypeName)
		{
			if (string.IsNullOrEmpty(stTypeName))
				return null;
			// The assembly is matched by simple name among those already loaded, so whichever
			// version is loaded answers. An unresolved type yields null instead of an exception.
			return Type.GetType(stTypeName, name => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name), null, false);
		}

		#endregion

		#region Meta data

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public string Name
		{
			get { return _stName; }
			set { _stName = value; }
		}

		public Guid ParentObjectGuid
		{
			get { return _parentObjectGuid; }
			set { _parentObjectGuid = value; }
		}

		public Guid Namespace
		{
			get { return _namespace; }
		}

		public long TimeStamp
		{
			get { return _nTimeStamp; }
			set { _nTimeStamp = value; }
		}

		public Type ObjectType
		{
			get
			{
				// A loaded object gives its real class, except an IUnknownObject, for which the
				// stored type name is resolved instead.
				if (null != _object && !(_object is IUnknownObject))
					return _object.GetType();
				return ResolveType(_stObjectType) ?? typeof(UnknownObject);
			}
		}

		public Type[] EmbeddedObjectTypes
		{
			// Type names that cannot be resolved are dropped, so the array can be shorter than the
			// stored list.
			get { return _embeddedObjectTypes.Select(ResolveType).Where(t => t != null).ToArray(); }
		}

		public bool ContainsObjects
		{
			// Asks the project for the children each time, so it needs an open project handle.
			get { return SubObjectGuids.Length > 0; }
		}

		public Guid[] SubObjectGuids
		{
			get { return Project.GetSubObjectGuids(_objectGuid); }
		}

		public bool OrderedSubObjects
		{
			get { return Typeof.IOrderedSubObjects.IsAssignableFrom(ObjectType); }
		}

		public int Index
		{
			get { return Project.GetIndex(_objectGuid); }
		}

		public bool IsToModify
		{
			// False for a detached meta-object, because the project is checked first.
			get { return APEnvironment.ObjectMgr.ExistsProject(_nProjectHandle) && Project.IsObjectToModify(this); }
		}

		public int ModificationCounter
		{
			get { return Project.GetModificationCounter(_objectGuid); }
		}

		internal IncompleteDeserializationInfo IncompleteDeserializationInfo { get; set; }

		#endregion

		#region Properties

		[DefaultSerialization("Properties")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		public IObjectProperty[] Properties
		{
			get { return _properties.Values.ToArray(); }
			private set
			{
				_properties = new LDictionary<Guid, IObjectProperty>();
				if (null != value)
				{
					foreach (IObjectProperty property in value)
					{
						if (null != property)
							_properties[PropertyGuid(property)] = property;
					}
				}
			}
		}

		private static Guid PropertyGuid(IObjectProperty property)
		{
			TypeGuidAttribute typeGuid = TypeGuidAttribute.FromObject(property);
			if (null == typeGuid)
				throw new ArgumentException("An object property must have a type guid.", "property");
			return typeGuid.Guid;
		}

		public IObjectProperty GetProperty(Guid propertyGuid)
		{
			IObjectProperty property;
			_properties.TryGetValue(propertyGuid, out property);
			return property;
		}

		public void AddProperty(IObjectProperty property)
		{
			AddProperty(property, true);
		}

		/// <summary>
		/// Adds or replaces the property of its type. With events, the project's listeners may veto
		/// the change first and hear of it afterwards.
		/// </summary>
		public void AddProperty(IObjectProperty property, bool bRaiseEvents)
		{
			if (null == property)
				throw new ArgumentNullException("property");
			Guid propertyGuid = PropertyGuid(property);
			IObjectProperty oldProperty = GetProperty(propertyGuid);
			if (bRaiseEvents && APEnvironment.ObjectMgr.ExistsProject(_nProjectHandle))
			{
				// A veto comes back as an exception and is thrown before anything is stored, so a
				// refused change leaves the old property in place.
				Exception ex = Project.RaiseObjectPropertyModifying(_nProjectHandle, _objectGuid, oldProperty, property);
				if (null != ex)
					throw ex;
			}
			_properties[propertyGuid] = property;
			// Listeners hear of the change only after it is stored; a detached meta-object changes
			// silently.
			if (bRaiseEvents && APEnvironment.ObjectMgr.ExistsProject(_nProjectHandle))
				Project.RaiseObjectPropertyModified(_nProjectHandle, _objectGuid, oldProperty, property);
		}

		public void RemoveProperty(Guid propertyGuid)
		{
			// Unlike AddProperty, the events cannot be suppressed here. Removing an absent
			// property does nothing and raises no event.
			IObjectProperty oldProperty = GetProperty(propertyGuid);
			if (null == oldProperty)
				return;
			if (APEnvironment.ObjectMgr.ExistsProject(_nProjectHandle))
			{
				Exception ex = Project.RaiseObjectPropertyModifying(_nProjectHandle, _objectGuid, oldProperty, null);
				if (null != ex)
					throw ex;
			}
			_properties.Remove(propertyGuid);
			if (APEnvironment.ObjectMgr.ExistsProject(_nProjectHandle))
				Project.RaiseObjectPropertyModified(_nProjectHandle, _objectGuid, oldProperty, null);
		}

		/// <summary>Takes over the meta data of another meta-object of the same object (not its object).</summary>
		public void CopyPropertiesFrom(IMetaObject source)
		{
			if (null == source)
				throw new ArgumentNullException("source");
			_stName = source.Name;
			_parentObjectGuid = source.ParentObjectGuid;
			_namespace = source.Namespace;
			Properties = source.Properties;
			MetaObject metaSource = source as MetaObject;
			if (null != metaSource)
			{
				_nTimeStamp = metaSource._nTimeStamp;
				// An empty type name in the source keeps this meta-object's own, so a source that
				// never had its object set cannot blank it.
				if (!string.IsNullOrEmpty(metaSource._stObjectType))
					_stObjectType = metaSource._stObjectType;
				_embeddedObjectTypes = metaSource._embeddedObjectTypes;
			}
		}

		#endregion

		#region Object

		/// <summary>The object, loaded from the project on first access.</summary>
		public IObject Object
		{
			get
			{
				EnsureObjectLoaded();
				return _object;
			}
		}

		/// <summary>The object if it has been loaded, else null.</summary>
		internal IObject CurrentObjectReference
		{
			get { return _object; }
		}

		public bool IsObjectLoaded
		{
			get { return null != _object; }
		}

		public void EnsureObjectLoaded()
		{
			// Nothing is loaded after Dispose or after the project has closed, so Object can then
			// return null.
			if (null == _object && !_bDisposed && APEnvironment.ObjectMgr.ExistsProject(_nProjectHandle))
			{
				bool bRemember;
				Project.LoadObject(this, out bRemember);
			}
		}

		/// <summary>
		/// Sets the object and takes its type and namespace into the meta data. An object that stands
		/// for one that could not be read keeps the stored type.
		/// </summary>
		public void SetObject(IObject obj, bool bReplaced, long nNewTimestamp)
		{
			_object = obj;
			// -1 keeps the current time stamp; any other value replaces it.
			if (-1 != nNewTimestamp)
				_nTimeStamp = nNewTimestamp;
			if (null == obj)
				return;
			obj.MetaObject = this;
			// An IUnknownObject leaves the stored type name, namespace and embedded types
			// unchanged, so the real type is not lost.
			if (obj is IUnknownObject)
				return;
			_stObjectType = TypeName(obj.GetType());
			_namespace = obj.Namespace;
			IEmbeddedObject[] embeddedObjects = obj.EmbeddedObjects;
			// No embedded objects give an empty array rather than null, because
			// EmbeddedObjectTypes selects over it.
			_embeddedObjectTypes = null == embeddedObjects ? new string[0] : embeddedObjects.Select(e => TypeName(e.GetType())).ToArray();
		}

		public void ReplaceObject(IObject newObject)
		{
			if (null == newObject)
				throw new ArgumentNullException("newObject");
			SetObject(newObject, true, -1);
		}

		#endregion

		#region Clone, Dispose

		/// <summary>A copy with its own copy of the object and of the properties.</summary>
		public override object Clone()
		{
			MetaObject copy = (MetaObject)base.Clone();
			// The copy must not share this instance's object or disposed flag. Both are reset
			// before a clone of the loaded object, if there is one, is attached to the copy.
			copy._bDisposed = false;
			copy._object = null;
			if (null != _object)
				copy.SetObject((IObject)_object.Clone(), false, -1);
			return copy;
		}

		public void Dispose()
		{
			_bDisposed = true;
			// _object is not cleared, so IsObjectLoaded still answers true after disposal if an
			// object was loaded.
			IDisposable disposable = _object as IDisposable;
			if (null != disposable)
				disposable.Dispose();
		}

		#endregion

		public override string ToString()
		{
			// Can be null for a meta-object that an archive reader has not filled yet.
			return _stName;
		}
	}
}
