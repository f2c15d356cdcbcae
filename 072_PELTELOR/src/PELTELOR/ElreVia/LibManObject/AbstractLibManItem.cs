/*
 * Base for library manager entries. It keeps the persisted settings of an entry (id, namespace,
 * flags, Optional and parameter overrides) and the identity of the library manager object that
 * owns it. Path, name, loading and cloning are left abstract, and the shared helpers route through
 * them. The flag setters raise Changed only when the value really differs. Setting the owner
 * handle or guid clears the cached InPool result. A subclass clones by creating an empty instance,
 * calling CloneFromBase, then copying its own fields.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	public abstract class AbstractLibManItem : GenericObject2, ILibManItem5, IExtendedLibManItemAttributes5
	{
		// Fields
		// ======

		[DefaultSerialization("Id")]
		[StorageVersion("3.3.0.0")]
		[StorageDefaultValue(0L)]
		[DefaultDuplication(DuplicationMethod.Default)]
		protected long _nId;

		[DefaultSerialization("Namespace")]
		[StorageVersion("3.3.0.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Default)]
		protected string _stNamespace;

		[DefaultSerialization("SystemLibrary")]
		[StorageVersion("3.3.0.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.Default)]
		protected bool _bSystemLibrary;

		[DefaultSerialization("HideWhenReferencedAsDependency")]
		[StorageVersion("3.3.0.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.Default)]
		protected bool _bHideWhenReferencedAsDependency;

		[DefaultSerialization("PublishSymbolsInContainer")]
		[StorageVersion("3.3.0.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.Default)]
		protected bool _bPublishSymbolsInContainer;
		
		[DefaultSerialization("QualifiedOnly")]
		[StorageVersion("3.5.3.0")]
		[StorageDefaultValue(false)] 
		[DefaultDuplication(DuplicationMethod.Default)]
		protected bool _bQualifiedOnly;

		[DefaultSerialization("LinkAllContent")]
		[StorageVersion("3.3.0.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.Default)]
		protected bool _bLinkAllContent;

		/// <summary>
		/// An empty library manager object has RootLibManProjectHandle == -1
		/// and RootLibManObjectGuid == Guid.Empty.
		/// </summary>
		protected int _nRootLibManProjectHandle = -1;

		/// <summary>
		/// An empty library manager object has RootLibManProjectHandle == -1
		/// and RootLibManObjectGuid == Guid.Empty.
		/// </summary>
		protected Guid _rootLibManObjectGuid = Guid.Empty;

		/// <summary>
		/// Serialize whether the library is optional via the new <see cref="Optional"/> attribute since 3.5.5
		/// </summary>
		[DefaultSerialization("Optional")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Default)]
		[StorageDefaultValue(false)]
		public bool Optional { get; set; }

		/// <summary>
		/// Cached result of InPool. Null means not yet determined. Both owner setters reset it to
		/// null so that it is computed again.
		/// </summary>
		protected bool? _inPool;

		/// <summary>
		/// Maps a parameter name to its expression. It stays null until ParametersToSerialize,
		/// CloneFromBase or GetParameterValues fills it. It is persisted only through
		/// ParametersToSerialize.
		/// </summary>
		protected Dictionary<string, IExpression> _dicParams;

		/// <summary>
		/// Serialization surrogate that stores the dictionary as an array of name/expression pairs.
		/// A null map gives a null array, and a null array restores a null map, so "no parameters"
		/// and "empty parameters" stay distinct.
		/// </summary>
		[DefaultSerialization("Params")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		protected ParameterInfo[] ParametersToSerialize
		{
			get
			{
				if(_dicParams == null)
					return null;

				int cnt = _dicParams.Keys.Count;
				string[] keys = new string[cnt];
				ParameterInfo[] paramInfos = new ParameterInfo[cnt];
				// The keys are copied into an array first so that each index pairs one key with
				// its looked-up expression. The array order follows the dictionary's key
				// enumeration.
				_dicParams.Keys.CopyTo(keys, 0);
				for(int i = 0; i < keys.Length; i++)
				{
					paramInfos[i] = new ParameterInfo(keys[i], _dicParams[keys[i]]);
				}
				return paramInfos;
			}
			set
			{
				if(value == null)
				{
					_dicParams = null;
					return;
				}
				// The old map is replaced, not merged. If the array holds a name twice, the later
				// entry wins: [("A",x),("A",y)] restores A→y.
				_dicParams = new Dictionary<string, IExpression>();
				foreach(ParameterInfo param in value)
				{
					_dicParams[param._stName] = param._exp;
				}
			}
		}

		/// <summary>
		/// One persisted name/expression pair. Its internal fields are read and written directly by
		/// ParametersToSerialize.
		/// </summary>
		[TypeGuid("{E38DB981-1FBE-4d68-B5B0-D55CA6086DAA}")]
		[StorageVersion("3.4.0.0")]
		public class ParameterInfo :GenericObject2
		{
			[DefaultSerialization("Name")]
			[StorageVersion("3.4.0.0")]
			[DefaultDuplication(DuplicationMethod.Default)]
			internal string _stName;

			[DefaultSerialization("Exp")]
			[StorageVersion("3.4.0.0")]
			[DefaultDuplication(DuplicationMethod.Default)]
			internal IExpression _exp;

			public ParameterInfo() { }
			public ParameterInfo(string stName, IExpression exp)
			{
				_stName = stName;
				_exp = exp;
			}
		}

		// Override from GenericObject
		// ===========================

		public override void SetSerializableValue(string stValueName, object value, IArchiveReporter reporter)
		{
			// A value named "Dummy" is dropped here and never reaches the base class. Every other
			// name is forwarded unchanged.
			if("Dummy" == stValueName)
				return;
			base.SetSerializableValue (stValueName, value, reporter);
		}

		// Methods
		// =======

		public AbstractLibManItem()
		{ }

		/// <summary>
		/// Only the id is set here. The owner stays empty (handle -1, guid Guid.Empty) until the
		/// library manager object assigns it.
		/// </summary>
		public AbstractLibManItem(long nId)
		{
			_nId = nId;
		}

		// ILibManItem Members
		// ===================
		#region ILibManItem Members

		public abstract string Name { get; }

		public abstract string GetPath(ILibraryResolutionContext ctx);

		public abstract Exception TryLoad(ILibraryResolutionContext ctx);

		public abstract object Clone(ILibraryResolutionContext ctx);

		/// <summary>A copy that belongs to no library manager object yet.</summary>
		public override object Clone()
		{
			return Clone(null);
		}

		public void Load()
		{
			Load(null);
		}

		/// <summary>
		/// Turns TryLoad's result into a throw: a null return means the load succeeded, and any
		/// other value is rethrown as is.
		/// </summary>
		public void Load(ILibraryResolutionContext ctx)
		{
			Exception e = TryLoad(ctx);
			if(e != null)
				throw e;
		}

		public Exception TryLoad()
		{
			return TryLoad(null);
		}

		public IFileReference FileReference
		{
			get
			{
				// The path is resolved without a context. When it cannot be resolved the result is
				// null, and the library loader is not asked.
				string stFileName = GetPath(null);
				if(null == stFileName)
					return null;
				return APEnvironment.LibraryLoader.GetFileReference(stFileName);
			}
		}

		public ILibManItem[] GetDependencies()
		{
			return GetDependencies(null);
		}

		public ILibManItem[] GetDependencies(ILibraryResolutionContext ctx)
		{
			// An unresolved path yields an empty array rather than null. Otherwise the loader
			// receives the context, the path and the owner identity, so an unowned item passes -1
			// and Guid.Empty.
			string stResolution = GetPath(ctx);
			if(null == stResolution)
				return new ILibManItem[0];
			return APEnvironment.LibraryLoader.GetDependencies(ctx, stResolution, _nRootLibManProjectHandle, _rootLibManObjectGuid);
		}

		public long Id
		{
			get { return _nId; }
		}

		public string Namespace
		{
			get { return _stNamespace; }
			set
			{
				// Null is rejected. Assigning the current value raises no Changed event.
				if(null == value)
					throw new ArgumentNullException();
				if(value != _stNamespace)
				{
					_stNamespace = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Release does nothing here.
		/// </summary>
		public void Release()
		{ }

		public bool SystemLibrary
		{
			get { return _bSystemLibrary; }
			set
			{
				if(value != _bSystemLibrary)
				{
					_bSystemLibrary = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		public bool LinkAllContent
		{
			get { return _bLinkAllContent; }
			set
			{
				if(value != _bLinkAllContent)
				{
					_bLinkAllContent = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		#endregion

		/// <summary>
		/// Handlers are kept in WeakMulticastDelegate instances instead of ordinary delegate
		/// fields. Both stay null until the first subscription.
		/// </summary>
		private WeakMulticastDelegate _ehChanged;
		private WeakMulticastDelegate _ehContentChanged;

		/// <summary>
		/// Passes sender and args as an object array, matching the EventHandler signature (object,
		/// EventArgs).
		/// </summary>
		protected virtual void OnChanged(EventArgs e)
		{
			if(_ehChanged != null)
				_ehChanged.Invoke(new object[] { this, e });
		}

		protected virtual void OnContentChanged(EventArgs e)
		{
			if(_ehContentChanged != null)
				_ehContentChanged.Invoke(new object[] { this, e });
		}

		public event EventHandler Changed
		{
			add{ _ehChanged = WeakMulticastDelegate.CombineUnique(_ehChanged, value); }
			remove{ _ehChanged = WeakMulticastDelegate.Remove(_ehChanged, value); }
		}

		public event EventHandler ContentChanged
		{
			add{ _ehContentChanged = WeakMulticastDelegate.CombineUnique(_ehContentChanged, value); }
			remove{ _ehContentChanged = WeakMulticastDelegate.Remove(_ehContentChanged, value); }
		}

		/// <summary>
		/// Gives other types in the assembly a way to raise ContentChanged, since OnContentChanged
		/// is protected.
		/// </summary>
		internal void RaiseContentChanged()
		{
			OnContentChanged(EventArgs.Empty);
		}
		#region IExtendedLibManItemAttributes Members

		public bool HideWhenReferencedAsDependency
		{
			get { return _bHideWhenReferencedAsDependency; }
			set
			{
				if(value != _bHideWhenReferencedAsDependency)
				{
					_bHideWhenReferencedAsDependency = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		
		public bool PublishSymbolsInContainer
		{
			get { return _bPublishSymbolsInContainer; }
			set
			{
				if(value != _bPublishSymbolsInContainer)
				{
					_bPublishSymbolsInContainer = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		public bool QualifiedOnly
		{
			get { return _bQualifiedOnly; }
			set
			{
				if (value != _bQualifiedOnly)
				{
					_bQualifiedOnly = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		#endregion

		#region IExtendedLibManItemAttributes3 Members

		public int RootLibManProjectHandle
		{
			get { return _nRootLibManProjectHandle; }
			set 
			{
				// Moving directly from one real handle to another throws, but -1 on either side is
				// accepted. Example: 5 → 7 throws, while 5 → -1 → 7 succeeds. Detaching first is
				// therefore the way to move an item to another owner.
				if(_nRootLibManProjectHandle != -1 && value != -1 && value != _nRootLibManProjectHandle)
					throw new InvalidOperationException("This item already belongs to another library manager object.");
				_nRootLibManProjectHandle = value;
				_inPool = null;
			}
		}

		public Guid RootLibManObjectGuid
		{
			get { return _rootLibManObjectGuid; }
			set 
			{
				// Same ownership rule as the handle, with Guid.Empty playing the role of -1.
				if(_rootLibManObjectGuid != Guid.Empty && value != Guid.Empty && value != _rootLibManObjectGuid)
					throw new InvalidOperationException("This item already belongs to another library manager object.");
				_rootLibManObjectGuid = value;
				_inPool = null;
			}
		}

		public bool InPool
		{
			get 
			{
				// Computed only while the owner object exists. The item is in the pool when that
				// object has no parent (ParentObjectGuid is Guid.Empty). If the owner is missing,
				// the cache stays null, the getter returns false, and the next call tries again.
				if(!_inPool.HasValue && APEnvironment.ObjectMgr.ExistsObject(_nRootLibManProjectHandle, _rootLibManObjectGuid))
				{
					IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nRootLibManProjectHandle, _rootLibManObjectGuid);
					_inPool = stub.ParentObjectGuid == Guid.Empty;
				}
				return _inPool.HasValue && _inPool.Value; 
			}
		}
		#endregion

		#region IExtendedLibManItemAttributes2

		public Dictionary<String, IExpression> GetParameterValues()
		{
			return GetParameterValues(null);
		}
		/// <summary>
		/// Fills _dicParams with the declared defaults from the language model's library contexts
		/// whose LibraryPath equals Name, ignoring case. The live dictionary is returned, so a
		/// caller's edits change the stored parameters that ParametersToSerialize persists.
		/// </summary>
		public virtual Dictionary<String, IExpression> GetParameterValues(ILibraryResolutionContext ctx)
		{
			if (_dicParams == null)
				_dicParams = new Dictionary<string, IExpression>();
			foreach(IPreCompileContext lctx in APEnvironment.LanguageModelMgr.LibraryContexts)
			{
				if(string.Equals(lctx.LibraryPath, Name, StringComparison.OrdinalIgnoreCase))
				{
					foreach(ISignature sig in lctx.GVLSignatures)
					{
						// Only GVL signatures carrying the parameter-list attribute contribute,
						// and each variable supplies its initial expression. Values already
						// present, whether loaded from storage or set earlier, are kept.
						if(sig.HasAttribute(CompileAttributes.ATTRIBUTE_PARAMETERLIST))
						{
							foreach(IVariable var in sig.All)
							{
								/* Check if variable already exists. Do not overwrite resulting values for variables with same name. This heuristically 
								 * solves multiple library versions with empty git diff changes */
								if (!_dicParams.ContainsKey(var.Name))
									_dicParams[var.Name] = var.Initial;
							}
						}
					}
				}
			}
			return _dicParams;
		}
		#endregion

		#region Clone and CloneFromBase
		/// <summary>
		/// Copies only the persisted settings. The owner handle and guid, the InPool cache and the
		/// event handlers are not copied, so the clone stays unowned.
		/// </summary>
		protected void CloneFromBase(AbstractLibManItem source, ILibraryResolutionContext ctx)
		{
			_nId = source._nId;
			_stNamespace = source._stNamespace;
			_bSystemLibrary = source._bSystemLibrary;
			_bHideWhenReferencedAsDependency = source._bHideWhenReferencedAsDependency;
			_bPublishSymbolsInContainer = source._bPublishSymbolsInContainer;
			_bQualifiedOnly = source._bQualifiedOnly;
			_bLinkAllContent = source._bLinkAllContent;
			Optional = source.Optional;
			// Parameters go through the serialization surrogate and each pair is cloned. The copy
			// therefore gets its own dictionary, and a null source map stays null.
			ParameterInfo[] sourceParams = source.ParametersToSerialize;
			ParameterInfo[] newParams = sourceParams != null ? new ParameterInfo[sourceParams.Length] : null;
			if (sourceParams != null && newParams != null)
			{
				for (int i = 0; i < sourceParams.Length; i++)
					newParams[i] = sourceParams[i].Clone() as ParameterInfo;
			}
			ParametersToSerialize = newParams;
		}
		#endregion

	}
}
