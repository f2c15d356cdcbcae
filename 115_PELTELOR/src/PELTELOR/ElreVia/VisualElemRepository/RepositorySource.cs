/*
 * Manages one named repository source rooted at a folder: it caches its visualization profiles and
 * extensions in memory and hands every file-system read or write to a
 * FileSystemRepositorySourceWrapper. A profile passes through up to three lists: pre-loaded
 * (structural data read once from disk), created (new objects not yet on disk) and loaded (full
 * RepositoryProfile entries with content). Update, Duplicate, Delete and Destroy get a wrapper
 * through AssureReposWrapper and reset it to null in a finally block, so each of them starts with
 * a new wrapper. Install and Uninstall leave their wrapper in place unless they run Update. After
 * an update or a duplication, CommitOrDeleteCreatedProfiles moves created profiles that now have a
 * loaded entry into the pre-loaded lists and drops the rest. Changes are reported to listeners
 * through the internal events at the end of the class.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// The three fields marked with DefaultSerialization are the persisted state; the profile lists
	/// and the wrapper are rebuilt at run time.
	/// </summary>
	[TypeGuid("{4443F731-BA43-4A1B-A108-EC03941FE636}"), StorageVersion("3.3.0.0")]
	public class RepositorySource: GenericObject2, IRepositorySource3
	{
		[DefaultDuplication(DuplicationMethod.Value), DefaultSerialization("Name"), StorageVersion("3.3.0.0")]
		private string _stName;
    /// <summary>
    /// Serialized as "Location"; the RootFolder setter accepts only a directory that exists at the
    /// time of assignment.
    /// </summary>
    [DefaultDuplication(DuplicationMethod.Value), DefaultSerialization("Location"), StorageVersion("3.3.0.0")]
		private string _stRootFolder;
		/// <summary>
		/// When true, the Name and RootFolder setters throw, so these properties can no longer be
		/// changed once the flag is set.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Value), DefaultSerialization("Internal"), StorageVersion("3.3.0.0")]
    private bool _bInternal;

		/// <summary>
		/// Created on demand by AssureReposWrapper and set back to null after most operations, so
		/// it never outlives a single call to Update, Duplicate, Delete or Destroy.
		/// </summary>
		private FileSystemRepositorySourceWrapper _reposWrapper;

		/// <summary>
		/// Filled by the first structural read in PreloadedProfiles and extended by
		/// CommitOrDeleteCreatedProfiles; an empty list means "not read yet".
		/// </summary>
		private List<VisualizationProfile> _preLoadedprofiles = new List<VisualizationProfile>();
		private List<VisualizationProfile> _preLoadedextensions = new List<VisualizationProfile>();
		/// <summary>
		/// Profiles returned by GetVisualizationProfile that matched nothing; they stay here until
		/// CommitOrDeleteCreatedProfiles promotes or discards them.
		/// </summary>
		private List<VisualizationProfile> _createdProfiles = new List<VisualizationProfile>();
		private List<VisualizationProfile> _createdExtensions = new List<VisualizationProfile>();

		/// <summary>
		/// Fully read RepositoryProfile entries, appended by AssureProfileLoaded, replaced by
		/// ReplaceProfile and given new content by MergeChangedProfiles.
		/// </summary>
		private List<RepositoryProfile> _loadedProfiles = new List<RepositoryProfile>();
		private List<RepositoryProfile> _loadedExtensions = new List<RepositoryProfile>();

		/// <summary>
		/// The name is validated before assignment; Internal is still false at this point, so the
		/// setter's internal check cannot fire here.
		/// </summary>
		public RepositorySource(string stName)
		{
      if (!Utilities.IsValidIdentifier(stName))
        throw new VisualElementRepositoryInvalidNameException(stName);

			this.Name = stName;
		}

		// Do not remove! (necessary for serialization)
		public RepositorySource()
		{
		}

		#region IRepositorySource implementation
		#region Read-only

		public string Name
		{
			get { return _stName; }
      // Checks run in this order: null, identifier rules, then the internal flag, so an invalid
      // name raises the name exception even on an internal source.
      set
      {
        if (value == null)
          throw new ArgumentNullException("RepositoryName");

        if (!Utilities.IsValidIdentifier(value))
          throw new VisualElementRepositoryInvalidNameException(value);

        if (this.Internal)
          throw new VisualElementNoEditInternalRepository();

        _stName = value;
      }
		}

		public IRepositoryContent Content
		{
			// Content is returned only when a primary project is open and the active profile's
			// ContainingSource is this very instance (reference comparison); otherwise an empty
			// content object bound to this source is returned.
			get
			{
        if (APEnvironment.Engine.Projects.PrimaryProject != null)
        {
          // get the current user profile
          VisualizationProfile pf = VisualProfileManager.Singleton._ActiveProfile;

          // check, whether the current user profile belongs to this source
          if (pf != null && pf.ContainingSource == this)
            return pf.RepositoryProfileInternal.Content;
        }

        return RepositoryContent.GetEmpty(this);
			}
		}
		#endregion

		#region Read/Write/"New"

    public string RootFolder
    {
      get { return _stRootFolder; }
      set
      {
        if (value == null)
          throw new ArgumentNullException("LocationUrl");

        if (!Directory.Exists(value))
          throw new VisualElementRepositoryInvalidLocationException(value);

        if (this.Internal)
          throw new VisualElementNoEditInternalRepository();

        _stRootFolder = value;
      }
    }

		/// <summary>
		/// The setter has no guard, unlike Name and RootFolder.
		/// </summary>
		public bool Internal
    {
      get { return _bInternal; }
      set { _bInternal = value; }
    }

		public IRepositoryProfile[] AvailableProfiles
		{
			// Asks every pre-loaded profile to load itself first, then returns a copy of the
			// loaded list, so callers cannot change the internal list.
			get
			{
				this.AssureAllProfilesCompletelyLoaded();

				return _loadedProfiles.ToArray();
			}
		}

		public IRepositoryProfile[] AvailableExtensions
		{
			get
			{
				this.AssureAllExtensionsCompletelyLoaded();

				return _loadedExtensions.ToArray();
			}
		}
		#endregion

		public override string ToString()
		{
			return Name;
		}

		#endregion

		#region Internal

		/// <summary>
		/// Name-only lookup for a plain profile; the search runs and company and version are not
		/// used.
		/// </summary>
		internal VisualizationProfile GetVisualizationProfile(string stName)
		{
			return this.GetVisualizationProfile(stName, false, string.Empty, string.Empty, false);
		}

		/// <summary>
		/// Extension lookup; all three name parts are validated.
		/// </summary>
		internal VisualizationProfile GetVisualizationProfile(string stName, bool bProfileExtracted, string stCompany, string stVersion)
		{
			return this.GetVisualizationProfile(stName, bProfileExtracted, stCompany, stVersion, true);
		}

		/// <summary>
		/// Skips the search, so a new profile is always created and recorded as created.
		/// </summary>
		internal VisualizationProfile GetVisualizationProfileAfterExtracting(string stName)
		{
			return this.GetVisualizationProfile(stName, true, string.Empty, string.Empty, false);
		}

		/// <summary>
		/// Validates the name parts with position indexes 0 (company), 1 (name) and 2 (version),
		/// then returns the first existing match unless bProfileExtracted is set; if nothing
		/// matches, a new object is created.
		/// </summary>
		private VisualizationProfile GetVisualizationProfile(string stName, bool bProfileExtracted, string stCompany, string stVersion, bool bExtension)
		{
			if (bExtension)
			{
				Utilities.CheckProfileNameAndThrow(stCompany, bExtension, 0);
				Utilities.CheckProfileNameAndThrow(stName, bExtension, 1);
				Utilities.CheckProfileNameAndThrow(stVersion, bExtension, 2);
			}
			else
			{
				Utilities.CheckProfileNameAndThrow(stName, bExtension, 1);
			}

			if (!bProfileExtracted)
			{
				// The combined list is built only when created entries exist; otherwise the cached
				// array is searched directly.
				IEnumerable<VisualizationProfile> eInstalled = bExtension ? this.PreloadedExtensions() : this.PreloadedProfiles();
				if (bExtension)
				{
					if (_createdExtensions.Count > 0)
					{
						List<VisualizationProfile> lInclCreated = new List<VisualizationProfile>();

						lInclCreated.AddRange(eInstalled);
						lInclCreated.AddRange(_createdExtensions);

						eInstalled = lInclCreated;
					}
				}
				else
				{
					if (_createdProfiles.Count > 0)
					{
						List<VisualizationProfile> lInclCreated = new List<VisualizationProfile>();

						lInclCreated.AddRange(eInstalled);
						lInclCreated.AddRange(_createdProfiles);

						eInstalled = lInclCreated;
					}
				}

				// The first match wins, and the comparison ignores case.
				foreach (VisualizationProfile pfLoop in eInstalled)
				{
					if (pfLoop is IVisualizationExtension)
					{
						// Extensions match on "Name, Version (Company)"; for example, name "Lib",
						// version "2.1" and company "Co" give "Lib, 2.1 (Co)".
						if ((stName + ", " + stVersion + " (" + stCompany + ")").Equals(((IVisualizationExtension)pfLoop).DisplayName, StringComparison.OrdinalIgnoreCase))
							return pfLoop;
					}
					else
					{
						if (stName.Equals(pfLoop.Name, StringComparison.OrdinalIgnoreCase))
							return pfLoop;
					}
				}
			}

			// The new object is only registered in memory here; nothing is written to disk.
			VisualizationProfile pfCreated = bExtension ? new VisualizationExtension(stCompany, stName, stVersion, this) : new VisualizationProfile(stName, this);
			if (bExtension)
			{
				_createdExtensions.Add(pfCreated);
			}
			else
			{
				_createdProfiles.Add(pfCreated);
			}
			return pfCreated;
		}

    /// <summary>
    /// A read wrapper for the profile is built on each call, so the answer reflects the current
    /// disk state.
    /// </summary>
    internal bool BootProjectReady(RepositoryProfile preLoadedProfile)
    {
      return (FileSystemRepositorySourceProfileWrapper.ForReading(this, preLoadedProfile._Profile).BootprojectAvailable);
    }

		/// <summary>
		/// A legacy forced profile is rejected before any wrapper is created. The wrapper returns
		/// the profiles that changed, their content is merged into the loaded entries, created
		/// profiles are committed, and Updated is raised with element lists that are read from the
		/// wrapper before the finally block clears it.
		/// </summary>
		internal void Update(PercentageLongRunningCallback callback, RepositoryProfile forcedUpdateProfile)
		{
			if (forcedUpdateProfile != null)
			{
				this.CheckLegacyProfile(forcedUpdateProfile.Profile);
			}

			this.AssureReposWrapper();
			try
			{
				RepositoryProfile[] changedProfiles = _reposWrapper.Update(callback, forcedUpdateProfile);

				this.MergeChangedProfiles(changedProfiles);
				this.CommitOrDeleteCreatedProfiles();

				RaiseUpdated(new RepositorySourceUpdatedEventArgs(this, _reposWrapper.InstalledElements, _reposWrapper.UninstalledElements));
			}
			catch
			{
				// On failure, created profiles are dropped before the exception is rethrown.
				_createdProfiles.Clear();
				throw;
			}
			finally
			{
				_reposWrapper = null;
			}
		}

    /// <summary>
    /// A created profile is kept only if some loaded entry refers to the same object; kept ones
    /// join the pre-loaded list, and both created lists are then cleared, which discards the rest.
    /// ProfileAdded is raised only after every list has been updated, so handlers see a consistent
    /// state.
    /// </summary>
    internal void CommitOrDeleteCreatedProfiles()
    {
      List<VisualizationProfile> tempsCreated = new List<VisualizationProfile>();
      foreach (RepositoryProfile rp in _loadedProfiles)
      {
        foreach (VisualizationProfile pf in _createdProfiles)
        {
          if (rp._Profile == pf)
          {
            _preLoadedprofiles.Add(pf);
            tempsCreated.Add(pf);
          }
        }
      }
      _createdProfiles.Clear();

			foreach (RepositoryProfile rp in _loadedExtensions)
			{
				foreach (VisualizationProfile pf in _createdExtensions)
				{
          if (rp._Profile == pf)
					{
            _preLoadedextensions.Add(pf);
            tempsCreated.Add(pf);
					}
				}
			}
      _createdExtensions.Clear();

      foreach (VisualizationProfile visuProfile in tempsCreated)
      {
        RaiseProfileAdded(visuProfile);
      }
    }

		/// <summary>
		/// Each changed profile is matched with IsEqual(..., true) against both loaded lists; the
		/// first match in each list takes the new content and loses its NewlyCreated mark. A
		/// changed profile with no match is ignored.
		/// </summary>
		private void MergeChangedProfiles(RepositoryProfile[] changedProfiles)
		{
			Debug.Assert(changedProfiles != null);

			foreach (RepositoryProfile pfLoop in changedProfiles)
			{
				foreach (RepositoryProfile pfInstalled in _loadedProfiles)
				{
          if (pfInstalled._Profile.IsEqual(pfLoop._Profile, true))
					{
						pfInstalled._Content = pfLoop._Content;
						pfInstalled._Profile.NewlyCreated = false;
						break;
					}
				}

				foreach (RepositoryProfile pfInstalled in _loadedExtensions)
				{
          if (pfInstalled._Profile.IsEqual(pfLoop._Profile, true))
					{
						pfInstalled._Content = pfLoop._Content;
						pfInstalled._Profile.NewlyCreated = false;
						break;
					}
				}
			}
		}

		/// <summary>
		/// The source is passed to the wrapper by name and the destination as an object; the
		/// destination is loaded before committing because CommitOrDeleteCreatedProfiles keeps only
		/// created profiles that already have a loaded entry.
		/// </summary>
		internal void DuplicateProfile(VisualizationProfile profileSource, VisualizationProfile profileDest)
		{
			if (profileSource == null)
				throw new ArgumentNullException("profileSource");
			if (profileDest == null)
				throw new ArgumentNullException("profileDest");

			this.AssureReposWrapper();
			try
			{
        _reposWrapper.DuplicateProfile(profileSource.Name, profileDest);
        profileDest.AssureProfileLoaded(true);
        this.CommitOrDeleteCreatedProfiles();
			}
			finally
			{
				_reposWrapper = null;
			}
		}

		/// <summary>
		/// Same sequence as DuplicateProfile, but the wrapper receives the source extension object
		/// rather than its name.
		/// </summary>
		internal void DuplicateExtension(VisualizationProfile profileSource, VisualizationProfile profileDest)
		{
			if (profileSource == null)
				throw new ArgumentNullException("profileSource");
			if (profileDest == null)
				throw new ArgumentNullException("profileDest");

			this.AssureReposWrapper();
			try
			{
        _reposWrapper.DuplicateExtension(profileSource, profileDest);
        profileDest.AssureProfileLoaded(true);
        this.CommitOrDeleteCreatedProfiles();
			}
			finally
			{
				_reposWrapper = null;
			}
		}

    /// <summary>
    /// The disk deletion runs first; the in-memory lists change only if the wrapper returns
    /// normally. With bExtension set, the profile must be a VisualizationExtension.
    /// </summary>
    internal void DeleteProfile(VisualizationProfile profileToDelete, bool bExtension)
    {
      if (profileToDelete == null)
        throw new ArgumentNullException("profileToDelete");

      this.AssureReposWrapper();
      try
      {
        _reposWrapper.DeleteProfile(profileToDelete, bExtension);
        if (bExtension)
          this.RemoveExtension((VisualizationExtension) profileToDelete);
        else
          this.RemoveProfileByName(profileToDelete.Name);
      }
      finally
      {
        _reposWrapper = null;
      }
    }

    /// <summary>
    /// The pre-loaded list is searched first, then the created list, to find the object reported in
    /// the event; if neither holds the name, nothing is removed and no event is raised. Otherwise
    /// every entry with that name, ignoring case, is removed from all three lists.
    /// </summary>
    private void RemoveProfileByName(string stName)
    {
      Debug.Assert(stName != null);

      VisualizationProfile pr2Remove = _preLoadedprofiles.Find(
        delegate(VisualizationProfile prf)
        {
          return prf.Name.Equals(stName, StringComparison.OrdinalIgnoreCase);
        });

      if (pr2Remove == null)
      {
        pr2Remove = _createdProfiles.Find(
          delegate(VisualizationProfile prf)
          {
            return prf.Name.Equals(stName, StringComparison.OrdinalIgnoreCase);
          });
      }

      if (pr2Remove != null)
      {
        _loadedProfiles.RemoveAll(
          delegate(RepositoryProfile prf)
          {
            return prf.Profile.Name.Equals(stName, StringComparison.OrdinalIgnoreCase);
          });
        _preLoadedprofiles.RemoveAll(
          delegate(VisualizationProfile prf)
          {
            return prf.Name.Equals(stName, StringComparison.OrdinalIgnoreCase);
          });
        _createdProfiles.RemoveAll(
          delegate(VisualizationProfile prf)
          {
            return prf.Name.Equals(stName, StringComparison.OrdinalIgnoreCase);
          });


        this.RaiseProfileRemoved(pr2Remove);
      }
    }

    /// <summary>
    /// Works like RemoveProfileByName but matches on the extension's display name.
    /// </summary>
    private void RemoveExtension(VisualizationExtension extension)
    {
      Debug.Assert(extension != null);

      VisualizationProfile pr2Remove = _preLoadedextensions.Find(
        delegate(VisualizationProfile prf)
        {
          return ((IVisualizationExtension)prf).DisplayName.Equals(extension.DisplayName, StringComparison.OrdinalIgnoreCase);
        });

      if (pr2Remove == null)
      {
        pr2Remove = _createdExtensions.Find(
          delegate(VisualizationProfile prf)
          {
            return ((IVisualizationExtension)prf).DisplayName.Equals(extension.DisplayName, StringComparison.OrdinalIgnoreCase);
          });
      }

      if (pr2Remove != null)
      {
        _loadedExtensions.RemoveAll(
          delegate(RepositoryProfile prf)
          {
            return ((IVisualizationExtension)prf.Profile).DisplayName.Equals(extension.DisplayName, StringComparison.OrdinalIgnoreCase);
          });
        _preLoadedextensions.RemoveAll(
          delegate(VisualizationProfile prf)
          {
            return ((IVisualizationExtension)prf).DisplayName.Equals(extension.DisplayName, StringComparison.OrdinalIgnoreCase);
          });
        _createdExtensions.RemoveAll(
          delegate(VisualizationProfile prf)
          {
            return ((IVisualizationExtension)prf).DisplayName.Equals(extension.DisplayName, StringComparison.OrdinalIgnoreCase);
          });

        this.RaiseProfileRemoved(pr2Remove);
      }
    }

		/// <summary>
		/// Searches only pre-loaded profiles (created ones are skipped) and returns the loaded form
		/// of the first match, or null.
		/// </summary>
		internal RepositoryProfile FindProfileByName(string stName)
		{
			Debug.Assert(stName != null);

			foreach (VisualizationProfile pfInstalled in this.PreloadedProfiles())
			{
				if (pfInstalled.Name.Equals(stName, StringComparison.OrdinalIgnoreCase))
					return pfInstalled.AssureProfileLoaded(false);
			}

			return null;
		}

		/// <summary>
		/// Compares display names, so stName must be in the "Name, Version (Company)" form.
		/// </summary>
		internal RepositoryProfile FindExtensionByName(string stName)
		{
			Debug.Assert(stName != null);

			foreach (VisualizationExtension pfInstalled in this.PreloadedExtensions())
			{
				if (pfInstalled.DisplayName.Equals(stName, StringComparison.OrdinalIgnoreCase))
					return pfInstalled.AssureProfileLoaded(false);
			}

			return null;
		}

    /// <summary>
    /// The wrapper takes the signature before the main library. ElementInstalled is raised before
    /// the optional update, so listeners see the element before any profile content is refreshed.
    /// </summary>
    internal IVisualElementIdentification InstallElement(string stLibDisplayName, VisualizationProfile profile, string stMainElementLibrary, ISignature signElement, string[] stsLibsToLoad, bool bUpdateNow)
		{
			this.CheckLegacyProfile(profile);
			this.AssureReposWrapper();

      IVisualElementIdentification element = _reposWrapper.InstallElement(stLibDisplayName, profile, signElement, stMainElementLibrary, stsLibsToLoad);

			this.RaiseInstalled(new RepositoryElementEventArgsWithProfile(this, element, profile));

			this.SimpleUpdate(bUpdateNow);

      return element;
		}

		internal void UninstallElement(IVisualElementIdentification identification, VisualizationProfile profile, bool bUpdateNow)
		{
			this.CheckLegacyProfile(profile);
			this.AssureReposWrapper();

			_reposWrapper.UninstallElement(profile, identification);

			this.RaiseUninstalled(new RepositoryElementEventArgsWithProfile(this, identification, profile));

			this.SimpleUpdate(bUpdateNow);
		}

		/// <summary>
		/// LegacyProfile instances are read-only; any change attempt throws here.
		/// </summary>
		private void CheckLegacyProfile(IVisualizationProfile profile)
		{
			Debug.Assert(profile != null);

			if (profile is LegacyProfile)
				throw new LegacyProfileReadonlyException();
		}

		internal void Destroy()
		{
			this.AssureReposWrapper();
			try
			{
        _reposWrapper.DestroyRepository();
			}
			finally
			{
				_reposWrapper = null;
			}
		}

		/// <summary>
		/// Covers profiles only; extensions are loaded on demand through AvailableExtensions.
		/// </summary>
		internal void AssureLoaded()
		{
			this.AssureAllProfilesCompletelyLoaded();
		}

    /// <summary>
    /// Only the first entry whose name matches exactly (case-sensitive) is replaced, and null
    /// entries are skipped; if no entry matches, the list stays unchanged.
    /// </summary>
    internal void ReplaceProfile(List<RepositoryProfile> list, RepositoryProfile ret)
    {
      for (int i = 0; i < list.Count; i++)
      {
        RepositoryProfile prf = list[i];
        if (prf != null && prf.Profile.Name.Equals(ret.Profile.Name))
        {
          list[i] = ret;
          return;
        }
      }
    }

    /// <summary>
    /// Always rereads from disk with the visualization information included, and swaps the new
    /// entry in; no entry is added if none matches, and ProfileLoaded is not raised.
    /// </summary>
    internal RepositoryProfile LoadVisuProfileInformation(VisualizationProfile profileToLoad)
    {
      RepositoryProfile ret = FileSystemRepositorySourceWrapper.ForReading(this).ReadProfile(profileToLoad, true);
      if (profileToLoad is IVisualizationExtension)
      {
        this.ReplaceProfile(_loadedExtensions, ret);
      }
      else
      {
        this.ReplaceProfile(_loadedProfiles, ret);
      }
      return ret;
    }

    /// <summary>
    /// Returns the cached entry when its profile is the same object; a plain compatibility profile
    /// also matches an equal profile. Otherwise the profile is read from disk, appended and
    /// announced through ProfileLoaded.
    /// </summary>
    internal RepositoryProfile AssureProfileLoaded(VisualizationProfile profileToLoad, bool bLoadVisuProfileInformation)
		{
			if (profileToLoad is IVisualizationExtension)
      {
        foreach (RepositoryProfile rp in _loadedExtensions)
        {
          if (rp.Profile == profileToLoad)
            return rp;
        }
      }
      else
      {
        foreach (RepositoryProfile rp in _loadedProfiles)
        {
          if (rp.Profile == profileToLoad || (profileToLoad.CompatibilityProfile && rp._Profile.IsEqual(profileToLoad)))
            return rp;
        }
      }

      RepositoryProfile ret = FileSystemRepositorySourceWrapper.ForReading(this).ReadProfile(profileToLoad, bLoadVisuProfileInformation);

      if (profileToLoad is IVisualizationExtension)
      {
        this._loadedExtensions.Add(ret);
      }
      else
      {
        this._loadedProfiles.Add(ret);
      }

      if (this.ProfileLoaded != null)
        this.ProfileLoaded(ret);

			return ret;
		}

		/// <summary>
		/// The lazy read repeats on every call while the disk returns no profiles, because
		/// emptiness is the "not read" marker.
		/// </summary>
		internal VisualizationProfile[] PreloadedProfiles()
		{
			if (_preLoadedprofiles.Count == 0)
			{
				FileSystemRepositorySourceWrapper wrapper = FileSystemRepositorySourceWrapper.ForReading(this);
				wrapper.ReadStructural();

				_preLoadedprofiles.AddRange(wrapper.PreLoadedProfiles);
			}

			return _preLoadedprofiles.ToArray();
		}

		/// <summary>
		/// Pre-loaded profiles come first, followed by profiles created but not yet committed.
		/// </summary>
		internal VisualizationProfile[] PreloadedAndCreatingProfiles()
		{
			List<VisualizationProfile> list = new List<VisualizationProfile>();
			list.AddRange(this.PreloadedProfiles());
			list.AddRange(_createdProfiles);

			return list.ToArray();
		}

		/// <summary>
		/// Uses the same lazy rule as PreloadedProfiles, but with the structural read for
		/// extensions.
		/// </summary>
		internal VisualizationProfile[] PreloadedExtensions()
		{
			if (_preLoadedextensions.Count == 0)
			{
				FileSystemRepositorySourceWrapper wrapper = FileSystemRepositorySourceWrapper.ForReading(this);
				wrapper.ReadStructuralExtension();

				_preLoadedextensions.AddRange(wrapper.PreLoadedExtensions);
			}

			return _preLoadedextensions.ToArray();
		}

		internal VisualizationProfile[] PreloadedAndCreatingExtensions()
		{
			List<VisualizationProfile> list = new List<VisualizationProfile>();
			list.AddRange(this.PreloadedExtensions());
			list.AddRange(_createdExtensions);

			return list.ToArray();
		}

		/// <summary>
		/// Same like IRepository.AvailableProfiles but not cast to IRepositoryProfile
		/// </summary>
		internal RepositoryProfile[] _AvailableProfiles
		{
			// Goes through AvailableProfiles, so it triggers the same full load, and asserts that
			// each entry is a RepositoryProfile.
			get
			{
					List<RepositoryProfile> list = new List<RepositoryProfile>();
				foreach (IRepositoryProfile irp in this.AvailableProfiles)
				{
					RepositoryProfile rp = irp as RepositoryProfile;
					Debug.Assert(rp != null);

					list.Add(rp);
				}

				return list.ToArray();
			}
		}
		#endregion

		#region Private

		private void AssureReposWrapper()
		{
			// An existing wrapper is reused, which is why most callers reset it to null when they
			// finish.
			if (_reposWrapper == null)
				_reposWrapper = new FileSystemRepositorySourceWrapper(this);
		}
		#endregion

		#region Events

		internal event RepositoryElementEventHandler ElementInstalled;
		internal event RepositoryElementEventHandler ElementUninstalled;
		internal event RepositorySourceUpdatedEventHandler Updated;
		internal event RepositorySourceEventHandler Loaded;
		internal event VisualizationProfileEventHandler ProfileAdded;
		internal event VisualizationProfileEventHandler ProfileRemoved;
		internal event RepositoryProfileLoadedEventHandler ProfileLoaded;

		/// <summary>
		/// The handler receives only the loaded profile, with no sender.
		/// </summary>
		internal delegate void RepositoryProfileLoadedEventHandler(RepositoryProfile profile);

		/// <summary>
		/// Update receives no progress callback and no forced profile, so the legacy check in
		/// Update is skipped.
		/// </summary>
		private void SimpleUpdate(bool bUpdateNow)
		{
			if (bUpdateNow)
				this.Update(null, null);
		}

		private void RaiseInstalled(RepositoryElementEventArgs e)
		{
			if (ElementInstalled != null)
				ElementInstalled(this, e);
		}

		private void RaiseUninstalled(RepositoryElementEventArgs e)
		{
			if (ElementUninstalled != null)
				ElementUninstalled(this, e);
		}

		private void RaiseUpdated(RepositorySourceUpdatedEventArgs e)
		{
			if (Updated != null)
				Updated(this, e);
		}

		private void RaiseLoaded()
		{
			if (Loaded != null)
				Loaded(this, new RepositorySourceEventArgs(this));
		}

		private void RaiseProfileAdded(VisualizationProfile newProfile)
		{
			Debug.Assert(newProfile != null);

			if (ProfileAdded != null)
				ProfileAdded(this, new VisualizationProfileEventArgs(newProfile));
		}

    private void RaiseProfileRemoved(VisualizationProfile oldProfile)
    {
      Debug.Assert(oldProfile != null);

      if (ProfileRemoved != null)
        ProfileRemoved(this, new VisualizationProfileEventArgs(oldProfile));
    }
		#endregion

    /// <summary>
    /// Uses a read wrapper for the given profile on each call; no list is updated.
    /// </summary>
    internal RepositoryProfile PreLoadProfile(VisualizationProfile visualizationProfile)
    {
      return FileSystemRepositorySourceProfileWrapper.ForReading(this, visualizationProfile).LoadPreProfile();
    }

		/// <summary>
		/// Calling PreloadedProfiles here triggers the structural disk read when the cache is still
		/// empty.
		/// </summary>
		private void AssureAllProfilesCompletelyLoaded()
		{
			foreach (VisualizationProfile profile in this.PreloadedProfiles())
			{
				profile.AssureProfileLoaded(false);
			}
		}

		private void AssureAllExtensionsCompletelyLoaded()
		{
			foreach (VisualizationProfile profile in this.PreloadedExtensions())
			{
				profile.AssureProfileLoaded(false);
			}
		}
	}
}
