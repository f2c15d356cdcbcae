using System;
using System.Linq;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
	[TypeGuid("{4723EBE7-5BFC-43c6-BE6B-5097002EF6B4}")]
	[StorageVersion("3.3.0.0")]
	public class PlaceholderLibManItem : AbstractLibManItem, IPlaceholderLibManItem5, IExtendedLibManItemAttributes
	{
		// placeholder name
		[DefaultSerialization("PlaceholderName"), DefaultDuplication(DuplicationMethod.Deep), StorageVersion("3.3.0.0")]
		private string   _stPlaceholderName;
		// default resolution
		private string   _stDefaultResolution;

		// current effective resolution with preserved asterisk, can be recalculated, can be null (=> unresolved)
		private string	 _stEffectiveResolutionWithPreservedAsterisk = null;

		// current effective resolution, can be recalculated, can be null (=> unresolved or not required)
		private string   _stEffectiveResolution = null;

		// current effective resolution as a managed library, can be recalculated, can be null
		private IManagedLibrary _effectiveResolution = null;
		// repository object of same.
		private IManagedLibraryRepository _effectiveRepos = null;

		// resolver guid. This is usually the guid of a registered placeholder resolver implementation that can be
		//  queried (but doesn't have to)
		[DefaultSerialization("ResolverGuid"), DefaultDuplication(DuplicationMethod.Deep), StorageVersion("3.3.0.0")]
		private Guid _resolverGuid = PlaceholderResolution.TypeGuid;
		// true if the placeholder is resolved as "not required"
		private bool _resolutionNotRequired = false;
		// if this is true, the placeholder works with redirections
		private bool _bRedirectedResolution;
		// string containing the name(-s) of the resolver, or null, if it is the default resolver. MAY be calculated (does not have to)
		private string _stResolutionInfo = null;

		/// <summary>
		/// The display text for an unresolved placeholder.
		/// </summary>
		static readonly string NOT_RESOLVED = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.LibManObject.Strings), "NotResolved");
		static readonly string NOT_REQUIRED = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.LibManObject.Strings), "NotRequired");

		public PlaceholderLibManItem()
			: base()
		{
		} // PlaceholderLibManItem() Constructor 1

		public PlaceholderLibManItem(long nId, string stPlaceholderName, string stDefaultResolution)
			: base(nId)
		{
			if (stPlaceholderName == null)
			{
				throw new ArgumentNullException("stPlaceholderName");
			}
			if (stDefaultResolution == null)
			{
				throw new ArgumentNullException("stDefaultResolution");
			}

			_stPlaceholderName = stPlaceholderName;
			_stDefaultResolution = stDefaultResolution;
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
			{
				_stNamespace = String.Empty;
			}
			else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0))
			{
				Resolve(null);
				// correct, but only if namespace empty
				if (String.IsNullOrEmpty(_stNamespace))
				{
					_stNamespace = Common.MakeValidIdentifier(stPlaceholderName);
				}
			}
			else
			{
				_stNamespace = Common.MakeValidIdentifier(stPlaceholderName);
				Resolve(null);
			}
		} // PlaceholderLibManItem() Constructor 2

		[DefaultSerialization("DefaultResolution"), DefaultDuplication(DuplicationMethod.Deep), StorageVersion("3.3.0.0")]
		public String DefaultResolution
		{
			get { return _stDefaultResolution; }
			set { SetDefaultResolution(value, null); }
		}

		private void SetDefaultResolution(String value, ILibraryResolutionContext ctx)
		{
			// value must not be null
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			if (value != _stDefaultResolution)
			{
				_stDefaultResolution = value;
				this.Resolve(ctx);
				OnChanged(EventArgs.Empty);
			}
		} // SetDefaultResolution()

		/// <summary>
		/// Returns the effective resolution of this placeholder item. This may be <c>null</c>, which means: resolution
		///  is unknown (i.e. there was never a resolution yet).
		///  or could alternatively mean: resolution not required ("Optional").
		///  (cf. ResolutionNotRequired())
		/// Clients must call Resolve() first.
		/// </summary>
		public IManagedLibrary EffectiveResolution
		{
			get { return _effectiveResolution; }
		} // EffectiveResolution.get

		/// <summary>
		/// Returns the repository of the current effective resolution (<see cref="EffectiveResolution"/>).
		/// </summary>
		private IManagedLibraryRepository EffectiveRepos
		{
			get { return _effectiveRepos; }
		} // EffectiveRepos.get

		/// <summary>
		/// Sets the managed library that represents the current effective resolution (<see cref="EffectiveResolution"/>). This method
		///  checks whether there's actually a change and sends off notifications if necessary.
		/// </summary>
		/// <param name="effectiveResolution">the new effective resolution (or <c>null</c>)</param>
		/// <param name="effectiveRepos">the repository for the effective resolution (or <c>null</c>)</param>
		/// <param name="resolutionNotRequired">true if neither <paramref name="effectiveResolution"/> nor <paramref name="effectiveRepos"/>
		///  are supplied because the "Require library"-checkbox is unchecked. Checking only <paramref name="effectiveResolution"/> or
		///  <paramref name="effectiveRepos"/> for null will not suffice to indicate this condition due to some unresolved situations.
		/// </param>
		private void SetEffective(IManagedLibrary effectiveResolution, IManagedLibraryRepository effectiveRepos, bool resolutionNotRequired)
		{
			// Any of these triggers a single notification: null to non-null, non-null to null, a
			// different display name, or a flip of the not-required flag.
			bool bFireChanged = false;

			// Two resolutions count as the same when their DisplayName matches, so swapping a
			// library object with an equal display name sends no change notification.
			if (effectiveResolution != null)
			{
				// < now the new resolution is definitely non-null!
				if (_effectiveResolution == null)
				{
					bFireChanged = true;
				}
				else if (_effectiveResolution.DisplayName != effectiveResolution.DisplayName)
				{
					// for the purpose of the application libraries, only the resulting
					// library version decides what's installed
					bFireChanged = true;
				}
			}
			else if (_effectiveResolution != null)
			{
				bFireChanged = true;
			}
			if (resolutionNotRequired != _resolutionNotRequired)
			{
				bFireChanged = true;
			}

			// Fields are updated even when nothing fires, so a new repository with the same
			// library name is still stored silently.
			_effectiveResolution = effectiveResolution;
			_effectiveRepos = effectiveRepos;
			_resolutionNotRequired = resolutionNotRequired;

			if (bFireChanged)
			{
				OnContentChanged(EventArgs.Empty);
			}
		} // SetEffective()

		public String PlaceholderName
		{
			get { return _stPlaceholderName; }
		} // PlaceholderName

		public override String Name
		{
			get
			{
				return "#" + _stPlaceholderName;
			}
		} // Name.get

		public override String GetPath(ILibraryResolutionContext ctx)
		{
			// Both library and repository must be set. A library found without a repository yields
			// null, which TryLoad reports as not installed.
			if (_effectiveResolution != null && _effectiveRepos != null)
			{
				// Don't call GetFilePath all the time: store path within results context
				LibraryResolutionContext loctx = ctx as LibraryResolutionContext;
				String localStPath;
				// The path is cached per LibraryResolutionContext, keyed by library, so repeated
				// calls in one resolution pass skip the file path lookup.
				if (loctx != null && loctx.GetPath(_effectiveResolution, out localStPath))
				{
					return localStPath;
				}
				String stPath;
				if (_effectiveRepos is IManagedLibraryRepository2)
				{
					stPath = ((IManagedLibraryRepository2) _effectiveRepos).GetFilePath(_effectiveResolution);
				}
				else
				{
					stPath = APEnvironment.ManagedLibraryMgr.GetFilePath(_effectiveResolution);
				}
				if (loctx != null)
				{
					loctx.PutPath(_effectiveResolution, stPath);
				}
				return stPath;
			}
			else
			{
				return null;
			}
		} // GetPath()

		public override Exception TryLoad(ILibraryResolutionContext ctx)
		{
			// Resolving first refreshes EffectiveResolution, which the checks below depend on.
			String stEffRes = Resolve(ctx);
			if (stEffRes == null)
			{
				// effective resolution not found or not required.
				if (ResolutionNotRequired == false)
				{
					// not found: return exception
					return new PlaceholderLibraryNotResolvedException(_stPlaceholderName);
				}
				else
				{
					// not required: return null
					return null;
				}
			}
			// The string can resolve while FindLibrary returned no library. In that case the path
			// is null and the result is "not installed" under the resolved name.
			String stPath = EffectiveResolution != null ? GetPath(ctx) : null;
			if (stPath == null)
			{
				// resolution found, but not installed: return exception
				return new ManagedLibraryNotInstalledException(stEffRes);
			}

			// found & installed: Return result of try-load in library manager (throws no exceptions)
			return APEnvironment.LibraryLoader.TryLoadLibrary(EffectiveResolution, stPath, null, false);
		} // TryLoad()

		private String Resolve(ILibraryResolutionContext ctx)
		{
			String localresultWithPreservedAsterisk;
			return Resolve(ctx, out localresultWithPreservedAsterisk);
		} // Resolve()

		// returns effective resolution. Can return null (if not resolved or "resolution not required")
		//  Has the side effect of updating the effective resolution and namespace.
		private String Resolve(ILibraryResolutionContext ctx, out String resultWithPreservedAsterisk)
		{
			String newResolutionWithPreservedAsterisk;
			// Passes true here, unlike EffectiveResolutionIgnoreRedirection, which passes false.
			// This call also overwrites _stResolutionInfo and _bRedirectedResolution every time.
			String newEffectiveResolution = Common.ResolvePlaceholderLibrary(ctx, _nRootLibManProjectHandle, _rootLibManObjectGuid, _stPlaceholderName, _stDefaultResolution, true, _resolverGuid, out _stResolutionInfo, out _bRedirectedResolution, out newResolutionWithPreservedAsterisk);

			// Recomputes only when either resolved string changed or no library is held yet, so a
			// resolution whose library was not found is looked up again on every call instead of
			// staying cached as missing.
			if (newEffectiveResolution != _stEffectiveResolution || newResolutionWithPreservedAsterisk != _stEffectiveResolutionWithPreservedAsterisk || EffectiveResolution == null)
			{
				if (!string.IsNullOrEmpty(newEffectiveResolution))
				{
					IManagedLibraryRepository effectiveRepos;	// will be set as an out parameter of FindLibrary
					IManagedLibrary effectiveResolution = APEnvironment.ManagedLibraryMgr.FindLibrary(ctx, newEffectiveResolution, out effectiveRepos);
					this.SetEffective(effectiveResolution, effectiveRepos, false);
				}
				else
				{
					// The resolver returns string.Empty for "not required" and null for "not
					// found"; only the empty string sets the not-required flag, and both leave the
					// effective library null.
					this.SetEffective(null, null, (newEffectiveResolution == string.Empty));
				}

				_stEffectiveResolution = newEffectiveResolution;
				_stEffectiveResolutionWithPreservedAsterisk = newResolutionWithPreservedAsterisk;
				// if resolution resulted in string.Empty, this is a "not required" resolution, which is equivalent to "no resolution"
				if (_stEffectiveResolution != null && _stEffectiveResolution.Length == 0)
				{
					_stEffectiveResolution = null;
				}
				// string.Empty is not valid as a with-preserved-asterisk resolution.
				if (_stEffectiveResolutionWithPreservedAsterisk != null && _stEffectiveResolutionWithPreservedAsterisk.Length == 0)
				{
					_stEffectiveResolutionWithPreservedAsterisk = null;
				}

				if (this.EffectiveResolution != null)
				{
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0))
					{
						// only set namespace if it has not been set before
						if (String.IsNullOrEmpty(_stNamespace))
						{
							_stNamespace = Common.GetDefaultNamespace(EffectiveResolution);
						}
					}
					else
					{
						// OLD WAY: namespace for placeholder always is the default namespace
						_stNamespace = Common.GetDefaultNamespace(EffectiveResolution);
					}
				}
			}
			if (EffectiveResolution != null && string.IsNullOrEmpty(_stNamespace) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
			{
				_stNamespace = Common.GetDefaultNamespace(EffectiveResolution);
			}

			resultWithPreservedAsterisk = _stEffectiveResolutionWithPreservedAsterisk;
			return _stEffectiveResolution;
		} // Resolve(ILibraryResolutionContext, out string)

		public override bool Equals(object obj)
		{
			// Instances are only equal if they're both non-null.
			PlaceholderLibManItem phItem = obj as PlaceholderLibManItem;

			if (phItem == null)
				return false;

			// Identity is the placeholder name alone, compared case-insensitively. The resolution
			// and resolver do not affect equality, and GetHashCode uses the same comparer so
			// hashing stays consistent with Equals.
			return string.Equals(_stPlaceholderName, phItem._stPlaceholderName, System.StringComparison.OrdinalIgnoreCase);
		} // Equals()

		public override int GetHashCode()
		{
			return StringComparer.OrdinalIgnoreCase.GetHashCode(_stPlaceholderName);
		} // GetHashCode()

		// Even if no resolution could be found, the name used for resolution is shown.
		public override String ToString()
		{
			String stREffPath;
			// ToString calls Resolve, so it can change the effective library, the namespace and
			// the resolver info, and it can fire change events.
			Resolve(null, out stREffPath);
			if (stREffPath != null)
			{
				return string.Format("{0} = {1}", _stPlaceholderName, stREffPath);
			}
			else
			{
				if (ResolutionNotRequired)
				{
					return string.Format("{0} = {1}", _stPlaceholderName, NOT_REQUIRED);
				}
				return string.Format("{0} = {1}", _stPlaceholderName, NOT_RESOLVED);
			}
		} // ToString()

		public Guid ResolverGuid
		{
			get
			{ return _resolverGuid; }
			set
			{
				// Setting: Empty is changed to PlaceholderResolution.TypeGuid
				if (value == Guid.Empty)
				{
					value = PlaceholderResolution.TypeGuid;
				}

				if (value != _resolverGuid)
				{
					_resolverGuid = value;
					this.Resolve(null);
					OnChanged(EventArgs.Empty);
				}
			}
		} // ResolverGuid

		/// <summary>
		/// Returns wether this placeholder library is resolved to "<REQUIRED>" (true)
		/// or "<NOT REQUIRED>" (false).
		/// </summary>
		public bool ResolutionNotRequired
		{
			get
			{
				return _resolutionNotRequired;
			}
		} // ResolutionNotRequired.get

		/// <summary>
		/// If this placeholder resolves to something that is not in the manager pool
		/// appendix (i.e., a pure redirection), this returns true and the resolution
		/// should be interpreted literally.
		/// </summary>
		public bool RedirectedResolution
		{
			get
			{
				return _bRedirectedResolution;
			}
		} // RedirectedResolution

		/// <summary>
		/// Returns the effective resolution of this placholder, but ignoring whether <see cref="RedirectedResolution"/> is active.
		/// Returns null if unresolved!
		/// </summary>
		public string EffectiveResolutionIgnoreRedirection
		{
			get
			{
				// irrelevant out values
				String localstEffectiveRes;
				String localstResInfo;
				bool localbRedirected;
				// The resolver's out values are discarded here; the cached resolver info and
				// redirect flag stay untouched.
				String localResolved =  Common.ResolvePlaceholderLibrary(null, _nRootLibManProjectHandle, _rootLibManObjectGuid, _stPlaceholderName, _stDefaultResolution, false, _resolverGuid, out localstResInfo, out localbRedirected, out localstEffectiveRes);
				return localResolved;
			}
		} // EffectiveResolutionIgnoreRedirection

		/// <summary>
		/// Some resolvers actually require more extensive configuration (which is not subject to the standard
		///  library manager "properties" functions). If this resolution is not null, it is a string that can be
		///  displayed to the end-user to display the resolution parameters.
		/// Returns null if not present (default) or unknown.
		/// </summary>
		public String ResolutionInfo
		{
			get
			{
				return _stResolutionInfo;
			}
		} // ResolutionInfo

		// old behavior: resolves parameter values from the language model once
		private Dictionary<string, IExpression> WrongGetParameterValues(ILibraryResolutionContext ctx)
		{
			// _dicParams is filled once and then reused, so the result reflects the first
			// resolution even if the resolution changes later.
			if (_dicParams == null)
			{
				IPreCompileContext[] libContexts = APEnvironment.LanguageModelMgr.LibraryContexts;
				String resolution = Resolve(ctx);

				foreach (IPreCompileContext preCompCtx in libContexts)
				{
					if (String.Compare(preCompCtx.LibraryPath, resolution, true) == 0)
					{
						foreach (ISignature gvlSign in preCompCtx.GVLSignatures)
						{
							if (gvlSign.HasAttribute(CompileAttributes.ATTRIBUTE_PARAMETERLIST))
							{
								// Only the first GVL with the parameter-list attribute in a
								// matching context is used, because the break ends the signature
								// loop.
								_dicParams = new Dictionary<string, IExpression>();
								foreach (IVariable var in gvlSign.All)
								{
									_dicParams.Add(var.Name, var.Initial);
								}
								break;
							}
						}
					}
				}
			}
			if (_dicParams == null)
			{
				return new Dictionary<string, IExpression>();
			}
			return _dicParams;
		} // WrongGetParameterValues()

		public override Dictionary<string, IExpression> GetParameterValues(ILibraryResolutionContext ctx)
		{
			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,4,0))
			{
				// restore old behavior that resolves from language models.
				return WrongGetParameterValues(ctx);
			}

			String stEffectiveRes = Resolve(ctx);
			// Leave it empty, if it can't be resolved
			if (_effectiveResolution == null)
			{
				return new Dictionary<string, IExpression>();
			}

			if (_dicParams == null)
			{
				_dicParams = new Dictionary<string, IExpression>();
			}
			foreach (IPreCompileContext preCompCtx in APEnvironment.LanguageModelMgr.LibraryContexts)
			{
				if (string.Compare(preCompCtx.LibraryPath, stEffectiveRes, true) == 0)
				{
					foreach (ISignature gvlSign in preCompCtx.GVLSignatures)
					{
						if (gvlSign.HasAttribute(CompileAttributes.ATTRIBUTE_PARAMETERLIST))
						{
							foreach (IVariable var in gvlSign.All)
							{
								// Do not overwrite values in dictionary
								if (!_dicParams.ContainsKey(var.Name))
								{
									_dicParams[var.Name] = var.Initial;
								}
							}
						}
					}
				}
			}

			return _dicParams;
		} // GetParameterValues()

		// abstract method overriden:
		public override object Clone(ILibraryResolutionContext ctx)
		{
			PlaceholderLibManItem clone = new PlaceholderLibManItem();
			clone.CloneFromBase(this, ctx);
			// The name and resolver are copied before SetDefaultResolution because it resolves
			// with them. The clone's default is still null at that point, so the setter always
			// differs, resolves and raises OnChanged.
			clone._stPlaceholderName = this._stPlaceholderName;
			clone._resolverGuid = this._resolverGuid;
			clone.SetDefaultResolution(this._stDefaultResolution, ctx);
			return clone;
		} // Clone()

		public IDictionary<Guid, String> GetDeviceResolutions(ILibraryResolutionContext ctx) {
			// Only valid placeholder objects instances (within the parent project) produce useful results. Otherwise, null is returned.
			if (InPool && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
			{
				var dictOut = new Dictionary<Guid, String>();
				foreach ( Guid guidDevice in ( from a in APEnvironment.ObjectMgr.GetAllObjects(RootLibManProjectHandle) 
											   let mos = APEnvironment.ObjectMgr.GetMetaObjectStub(RootLibManProjectHandle, a)
											   where typeof(ILibManObject).IsAssignableFrom(mos.ObjectType) && mos.ParentObjectGuid != Guid.Empty
											   select mos.ObjectGuid ) ) 
				{
					bool bResolved;
					String stResolutionInfo;
					String stResolutionWithPreservedAsterisk;
					// A null default resolution is passed, so only per-device settings decide the
					// result. The out flag receives the redirect indicator, which is unused here.
					String stResolvedLibrary = Common.ResolvePlaceholderLibrary(ctx, this.RootLibManProjectHandle, guidDevice, this.PlaceholderName, null, true, ResolverGuid, out stResolutionInfo, out bResolved, out stResolutionWithPreservedAsterisk);
					// Retrieve the direct parent of the placeholder that is a device.
					IMetaObjectStub nodeParentDevice = Common.GetParentDeviceObject(RootLibManProjectHandle, guidDevice);
					if (nodeParentDevice != null)
					{
						// Several lib-man objects under the same device map to one key; the last
						// one enumerated wins.
						dictOut[nodeParentDevice.ObjectGuid] = stResolvedLibrary;
					}
				}
				return dictOut;
			}

			return null;
		} // GetDeviceResolutions()
	} // class PlaceholderLibManItem()
}
