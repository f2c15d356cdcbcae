using System;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Library referenced by name from a managed repository; the concrete library and file path are
	/// resolved on demand and cached.
	/// </summary>
	[TypeGuid("{51A11660-6C0D-4598-8C08-419C5845EA1F}")]
	[StorageVersion("3.3.0.0")]
	public class ManagedLibManItem : AbstractLibManItem, IManagedLibManItem2
	{
		// Fields
		// ======
		[DefaultSerialization("Name")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Default)]
		private string _stName;

		// The inclusion of the effective resolution would break the library manager
		// compare functionality.
		private string _stEffectiveResolution;

		/// <summary>
		/// Cached library and the repository it came from; both are null while the name cannot be
		/// resolved.
		/// </summary>
		private IManagedLibrary _effectiveResolution;

		private IManagedLibraryRepository _effectiveRepos;

		/// <summary>
		/// Set when the last load failed to resolve or find the library; a change in it triggers
		/// ContentChanged.
		/// </summary>
		private bool _bNotInstalled;


		// Methods
		// =======

		public ManagedLibManItem()
		{ }

		/// <summary>
		/// Initializes _stEffectiveResolution. The other members _effectiveResolution and _effectiveRepos are initialized lazily,
		/// on demand.
		/// </summary>
		/// <param name="nId">Unique identifier</param>
		/// <param name="stName">The value that is used to resolve the library. This is either a library name or an expression
		/// of the form {namespace".<"library name">.", where namespace is a fragment of a dotted hierarchical identifier (compare Namespace property).</param>
		public ManagedLibManItem(long nId, string stName)
			: base(nId)
		{
			if(null == stName)
				throw new ArgumentNullException("stName");

			_stName = stName;

			// The namespace of new library manager objects defaults to the namespace identifiers merged from the item name.
			_stNamespace = Common.MakeValidIdentifier(stName);

			// Resolved before an owner is set, so only the name itself drives resolution; when a
			// library is found its default namespace replaces the one derived from the name.
			Resolve(null);
			if(null != _effectiveResolution)
				_stNamespace = Common.GetDefaultNamespace(_effectiveResolution);
		}

		// Override from ILibManItem
		// =========================
		#region ILibManItem Members

		public override string Name
		{
			get { return _stName; }
		}

		public override string GetPath(ILibraryResolutionContext ctx)
		{
			if(null != _effectiveResolution && null != _effectiveRepos)
			{
				LibraryResolutionContext libctx = ctx as LibraryResolutionContext;
				string stPath;
				// A resolution context caches paths per library, so repeated lookups in one
				// resolution pass skip the repository.
				if(null != libctx && libctx.GetPath(_effectiveResolution, out stPath))
					return stPath;

				if(_effectiveRepos is IManagedLibraryRepository2)
					stPath = ((IManagedLibraryRepository2)_effectiveRepos).GetFilePath(_effectiveResolution);
				else
					stPath = APEnvironment.ManagedLibraryMgr.GetFilePath(_effectiveResolution);

				if(null != libctx)
					libctx.PutPath(_effectiveResolution, stPath);

				return stPath;
			}
			else
				return null;
		}

		public override Exception TryLoad(ILibraryResolutionContext ctx)
		{
			IManagedLibrary oldResolution = _effectiveResolution;
			bool bOldNotInstalled = _bNotInstalled;
			string stNewResolution = Resolve(ctx);
			try
			{
				if(null == stNewResolution)
				{
					_bNotInstalled = true;
					// A name that maps to no resolution is reported as an unresolved placeholder,
					// not as a missing install.
					return new PlaceholderLibraryNotResolvedException(_stName);
				}

				string stPath = GetPath(ctx);
				if(null == _effectiveResolution || null == stPath)
				{
					_bNotInstalled = true;
					return new ManagedLibraryNotInstalledException(stNewResolution);
				}

				Exception err = APEnvironment.LibraryLoader.TryLoadLibrary(_effectiveResolution, stPath, null, false);
				if(err != null)
					return err;
				// Recovering from the not-installed state forces a language model update for the
				// owner; if that throws, the flag is restored.
				if(_bNotInstalled)
				{
					// This lock condition happens when the library is detected as *.lib, but cannot be loaded due to an
					// invalid resolution (incomplete compat list). Since there is no information about the actual compiler
					// version when loading the *.lib, the library is loaded (incompletely, so to say - this is equivalent
					// to a fully installed library when the *installed* compiler version is used to check the compatibility). In
					// this particular state, the library (referenced object) refuses changes which would be necessary to load it
					// immediately in a compatible state. When the referencing object is set to the right compiler version, *then*
					// it detects a change of the compatibility state, accepts the change to the xml information and reloads the library
					// in the right state. To reproduce this breaking behavior during a single update round, update the
					// referencing object in an event handler of this referenced object, which gets called while the
					// LibraryLoader loads the library.
					try
					{
						_bNotInstalled = false;
						APEnvironment.Engine.UpdateLanguageModel(_nRootLibManProjectHandle, _rootLibManObjectGuid);
					}
					catch
					{
						_bNotInstalled = true;
					}
				}
				return null;
			}
			finally
			{
				// Runs on every exit path: a different resolved library or a change in the
				// not-installed state raises ContentChanged so the owner recompiles.
				if(null != _effectiveResolution && null != oldResolution && _effectiveResolution.DisplayName != oldResolution.DisplayName)
				{
					// Trigger update to recompile with updated library
					OnContentChanged(EventArgs.Empty);
				}
				else if(_bNotInstalled != bOldNotInstalled)
				{
					// Trigger update to recompile with no library (this item in unmanaged lib manager is disabled now and *not* compiled in)
					OnContentChanged(EventArgs.Empty);
				}
			}
		}

		private string Resolve(ILibraryResolutionContext ctx)
		{
			string stSpecFilter;
			bool bShowFixedVersions;
			// The same out variable receives both filter outputs, so it ends with the value of the
			// last one.
			string stResolution = Common.ResolvePlaceholderLibrary(ctx, _nRootLibManProjectHandle, _rootLibManObjectGuid, _stName, _stName, false, MappingResolution.TypeGuid, out stSpecFilter, out bShowFixedVersions, out stSpecFilter);

			// Don't seek again if resolution is unchanged, unless resolution includes a filter.
			if(stResolution != _stEffectiveResolution || null == _effectiveResolution || null != stResolution && stResolution.Contains("*"))
			{
				if(!string.IsNullOrEmpty(stResolution))
					_effectiveResolution = APEnvironment.ManagedLibraryMgr.FindLibrary(ctx, stResolution, out _effectiveRepos);
				else
				{
					_effectiveResolution = null;
					_effectiveRepos = null;
				}
				_stEffectiveResolution = stResolution;
			}
			return _stEffectiveResolution;
		}
		#endregion

		public override bool Equals(object obj)
		{
			ManagedLibManItem item = obj as ManagedLibManItem;
			if(null == item)
				return false;
			return string.Equals(_stName, item._stName, StringComparison.OrdinalIgnoreCase);
		}

		public override int GetHashCode()
		{
			return StringComparer.OrdinalIgnoreCase.GetHashCode(_stName);
		}

		public override string ToString()
		{
			// Returns the resolved specification, which is null until Resolve has produced one.
			return _stEffectiveResolution;
		}

		public IManagedLibrary ManagedLibrary
		{
			get
			{ 
				return GetManagedLibrary(null);
			}
		}

		public IManagedLibrary GetManagedLibrary(ILibraryResolutionContext ctx)
		{
			Resolve(ctx);
			return _effectiveResolution;
		}

		#region overrides of AbstractLibManItem
		public override Dictionary<String, IExpression> GetParameterValues(ILibraryResolutionContext ctx) 
		{ 
			// Before compiler version 3.5.2 parameters are matched by item name as in the base
			// class; afterwards by the resolved library's display name.
			if(!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
				return base.GetParameterValues(ctx);
			Resolve(ctx);
			if(null == _effectiveResolution)
				return new Dictionary<string, IExpression>();
			if (_dicParams == null)
				_dicParams = new Dictionary<string, IExpression>();

			foreach(IPreCompileContext lctx in APEnvironment.LanguageModelMgr.LibraryContexts)
			{
				if(string.Compare(lctx.LibraryPath, _effectiveResolution.DisplayName, true) == 0)
				{
					foreach(ISignature sig in lctx.GVLSignatures)
					{
						if(sig.HasAttribute(CompileAttributes.ATTRIBUTE_PARAMETERLIST))
						{
							foreach(IVariable var in sig.All)
							{
								/* Check if variable already exists. Do not overwrite resulting values for variables with same name. This heuristically 
								 * solves multiple library versions with empty git diff changes */
								if(!_dicParams.ContainsKey(var.Name))
									_dicParams[var.Name] = var.Initial;
							}
						}
					}
				}
			}
			return _dicParams;
		}
	#endregion

		#region Implementation of ICloneable
		public override object Clone(ILibraryResolutionContext ctx)
		{
			// Only the name is copied; the clone resolves its library lazily on first use.
			ManagedLibManItem item = new ManagedLibManItem();
			item.CloneFromBase(this, ctx);
			item._stName = _stName;
			return item;
		}
		#endregion
	}
}
