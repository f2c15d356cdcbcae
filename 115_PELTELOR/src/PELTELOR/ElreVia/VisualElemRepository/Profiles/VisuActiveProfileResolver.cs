/*
 * Resolves library placeholder names to library display names from the libraries listed in the
 * active visualization profile, or in the newest profile when no primary project is open, and
 * falls back to the active profile extensions. A per-project cache records whether the project
 * uses integrated visualization only; in that case resolution can return an empty string instead
 * of a library. Object manager events for visualization, device application and visual manager
 * objects invalidate the cache of the affected project, and switching the primary project discards
 * the old project's cache. Each cache also invalidates itself when the active profile or
 * extensions change.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.VisualElemRepository;
using System.Diagnostics;
using System.IO;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
  internal class VisuActiveProfileResolver : ILibraryPlaceholderResolution3
  {
    /// <summary>
    /// Maps a project handle to its visualization mode cache; entries are created lazily by
    /// GetOrCreateCache and removed only when the primary project is switched away.
    /// </summary>
    Dictionary<int, VisualizationModeCache> _dictVisuModeCaches = new Dictionary<int, VisualizationModeCache>();

    internal VisuActiveProfileResolver()
    {
      // Adding, changing or removing objects can change whether a project needs target
      // visualization, so each of these events ends in InvalidateCache for the affected project.
      APEnvironment.ObjectMgr.ObjectAdding += new ObjectAddingEventHandler(OnObjectAdding);
      APEnvironment.ObjectMgr.ObjectModifying += new ObjectEventHandler(OnObjectModifying);
      APEnvironment.ObjectMgr.ObjectRemoving += new ObjectCancelEventHandler(OnObjectRemoving);
      APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnBeforePrimaryProjectSwitched);
    }

    void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
    {
      // Drops the whole cache object of the project being left, so a later lookup for that handle
      // builds a fresh one through GetOrCreateCache.
      if (null != oldProject)
        _dictVisuModeCaches.Remove(oldProject.Handle);
    }

    void OnObjectModifying(object sender, ObjectEventArgs e)
    {
      // The stub's ObjectType decides the reaction; unlike removal and addition, a modified device
      // application does not invalidate here.
      IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
      if (typeof(IVisualizationClientObject).IsAssignableFrom(mos.ObjectType))
      {
        InvalidateCache(e.ProjectHandle);
      }
      else if (typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType))
      {
        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
        {
          InvalidateCache(e.ProjectHandle);
        }
      }
    }

    void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
    {
      if (null == e)
        throw new ArgumentNullException("e");

      IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
      Debug.Assert(null != mos);
      // Removing a visualization or a device application can change the outcome of
      // CheckVisualizationMode, so both invalidate.
      if (typeof(IVisualizationClientObject).IsAssignableFrom(mos.ObjectType) ||
        typeof(IDeviceApplication).IsAssignableFrom(mos.ObjectType))
      {
        InvalidateCache(e.ProjectHandle);
      }
      else if (typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType))
      {
        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
        {
          InvalidateCache(e.ProjectHandle);
        }
      }
    }

    void OnObjectAdding(object sender, ObjectAddingEventArgs e)
    {
      // Here the live object is tested directly rather than its stub; a null object causes no
      // invalidation.
      if (null != e.Object)
        if (e.Object is IVisualizationClientObject || e.Object is IDeviceApplication || e.Object is IVisualManagerObject)
          InvalidateCache(e.ProjectHandle);
    }
#region VisuModeCheck


    /// <summary>
    /// Returns the existing cache for the handle or creates and registers a new one, so the
    /// dictionary never holds two caches for one handle.
    /// </summary>
    VisualizationModeCache GetOrCreateCache(int iProjectHandle)
    {
      VisualizationModeCache cache;
      if (_dictVisuModeCaches.TryGetValue(iProjectHandle, out cache))
        return cache;

      cache = new VisualizationModeCache(iProjectHandle);
      _dictVisuModeCaches.Add(iProjectHandle, cache);
      return cache;
    }

    void InvalidateCache(int iProjectHandle)
    {
      // Invalidating a project that has no cache yet creates one first; a new cache starts invalid
      // anyway, so the net effect is only its registration.
      VisualizationModeCache cache = GetOrCreateCache(iProjectHandle);
      Debug.Assert(null != cache);
      cache.Invalidate();
    }

    /// <summary>
    /// Lazily computes whether a project uses integrated visualization only and stores whether the
    /// profile asks to load libraries into the project; a computed result stays valid only while
    /// the project's library status matches the status recorded with it.
    /// </summary>
    private class VisualizationModeCache
    {
      public VisualizationModeCache(int iProjectHandle)
      {
        _projectHandle = iProjectHandle;
        // Optional OEM callback that takes a project handle and reports whether the project counts
        // as a library; if the stored value is not a Func<int, bool>, the as cast yields null and
        // only the file extension check applies.
        if (APEnvironment.Engine.OEMCustomization.HasValue("Visualization", "ProjectIsLibraryCheckFunc"))
          _oemCustomizationLibChecker = APEnvironment.Engine.OEMCustomization.GetValue("Visualization", "ProjectIsLibraryCheckFunc") as Func<int, bool>;
        // Removing before adding keeps each handler of this instance subscribed at most once.
        DetachFromEvents();
        AttachToEvents();
      }

      private void AttachToEvents()
      {
        VisualProfileManager.Singleton.AfterActiveProfileChanged += OnActiveVisuProfileChanged;
        VisualProfileManager.Singleton.AfterActiveExtensionsChanged += OnActiveVisuExtensionsChanged;
      }

      private void DetachFromEvents()
      {
        VisualProfileManager.Singleton.AfterActiveProfileChanged -= OnActiveVisuProfileChanged;
        VisualProfileManager.Singleton.AfterActiveExtensionsChanged -= OnActiveVisuExtensionsChanged;
      }

      /// <summary>
      /// True means integrated visualization only, with no target visualization; the value is
      /// recomputed through CheckVisualizationMode whenever CacheValid is false.
      /// </summary>
      public bool UseIntegratedVisu
      {
        get
        {
          if (CacheValid)
            return _cachedUseIntegratedVisu;

          CheckVisualizationMode();
          return _cachedUseIntegratedVisu;
        }
      }

      public bool LoadLibrariesSetInProfile
      {
        get
        {
          // An unset value reads as false; LoadLibrariesSetInProfileNotYetSet tells unset apart
          // from false.
          if (_bLoadLibrariesSetInProfile == null)
            return false;

          return (bool)_bLoadLibrariesSetInProfile;
        }
        set
        {
          _bLoadLibrariesSetInProfile = value;
        }
      }

      public bool LoadLibrariesSetInProfileNotYetSet
      {
        get
        {
          if (_bLoadLibrariesSetInProfile == null)
            return true;

          return false;
        }
      }


      private void CheckVisualizationMode()
      {
        IVisualInformationService visuInfoSrv = APEnvironment.TryCreateVisualizationInformationService();
        if (null == visuInfoSrv || !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0))
        {
          SetVisuMode(true);
          return;
        }

        bool bFoundAnApp = false;
        foreach (Guid subObjectGuid in APEnvironment.ObjectMgr.GetAllObjects(_projectHandle))
        {
          IMetaObjectStub subObjectMos = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, subObjectGuid);

          if (typeof(IApplicationObject).IsAssignableFrom(subObjectMos.ObjectType))
          {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0) && typeof(IDeviceApplication).IsAssignableFrom(subObjectMos.ObjectType))
            {
              // in 3.5.10.0 the device application has gained a visualization feature => target visualization is always active
              SetVisuMode(true);
              return;
            }

            bFoundAnApp = true;
            // An application without a visual manager child counts as found but never forces
            // target mode on its own.
            if (ContainsVisualization(subObjectMos) && !visuInfoSrv.UsesIntegratedVisualization(_projectHandle, subObjectGuid))
            {
              SetVisuMode(true);
              return;
            }
          }
          else if (typeof(IVisualManagerObject).IsAssignableFrom(subObjectMos.ObjectType))
          {
            IMetaObject subObject = APEnvironment.ObjectMgr.GetObjectToRead(subObjectMos.ProjectHandle, subObjectMos.ObjectGuid);
            if (null != subObject)
            {
              IVisualManagerObject visManObj = subObject.Object as IVisualManagerObject;
              if (visManObj is IVisualManagerObject5 && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
              {
                IVisualManagerObject5 visManObj5 = (IVisualManagerObject5)visManObj;
                if (visManObj5.UseUserMgmtInPlc && null != visManObj5.VisuUserMgmt && visManObj5.VisuUserMgmt.GetNumberofGroups() > 0)
                {
                  SetVisuMode(true);
                  return;
                }
              }
            }
          }
        }
        // A project without any application, or any library project, ends in target mode.
        if (bFoundAnApp && !IsProjectLibrary)
          SetVisuMode(false);
        else
          SetVisuMode(true);
      }

      internal bool CacheValid
      { //compare with current valuse
        get 
        {
          // A cache marked valid still counts as stale when IsProjectLibrary now differs from the
          // value stored when the mode was computed.
          return _cacheValid && IsProjectLibrary == _wasLibrary;
        }
      }

      private bool IsProjectLibrary
      {
        get 
        { 
          // A project counts as a library if its path ends in ".library", compared
          // case-insensitively, or if the OEM callback returns true for its handle.
          if (Path.GetExtension(APEnvironment.Engine.Projects.GetProjectByHandle(_projectHandle).Path).ToLowerInvariant() != ".library")
          {
            if (_oemCustomizationLibChecker == null || !_oemCustomizationLibChecker(_projectHandle))
              return false;
          }

          return true;
        }
      }

      /// <summary>
      /// Looks only at the direct children of the given stub, not at deeper descendants.
      /// </summary>
      private bool ContainsVisualization(IMetaObjectStub mos)
      {
        Debug.Assert(null != mos);
        if (null == mos)
          throw new ArgumentNullException("mos");

        foreach (Guid subObjectGuid in mos.SubObjectGuids)
        {
          IMetaObjectStub subObjectMos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, subObjectGuid);
          if (typeof(IVisualManagerObject).IsAssignableFrom(subObjectMos.ObjectType))
            return true;
        }
        return false;
      }

      /// <summary>
      /// The argument means target visualization, while the cached value stores the inverse, so
      /// SetVisuMode(true) makes UseIntegratedVisu false.
      /// </summary>
      private void SetVisuMode(bool bTargetVisu)
      {
        _cacheValid = true;
        _wasLibrary = IsProjectLibrary;
        _cachedUseIntegratedVisu = !bTargetVisu;
      }

      public void Invalidate()
      {
        _cacheValid = false;
        // Resetting to null makes ResolvePlaceholder read the load-libraries flag from the profile
        // and extensions again on its next call.
        _bLoadLibrariesSetInProfile = null;
      }

      private int _projectHandle;
      private bool _cacheValid;
      private bool _wasLibrary;
      private Func<int, bool> _oemCustomizationLibChecker;
      private bool _cachedUseIntegratedVisu;
      bool? _bLoadLibrariesSetInProfile;

      private void OnActiveVisuProfileChanged(object sender, VisualizationProfileChangedEventArgs e)
      {
        Invalidate();
      }

      private void OnActiveVisuExtensionsChanged(object sender, VisualizationExtensionsChangedEventArgs e)
      {
        Invalidate();
      }
    }
#endregion

#region LibPlaceholderResolution
    /// <summary>
    /// Forwards with an empty application GUID and no redirection, discarding the resolution info
    /// and the redirection flag.
    /// </summary>
    public string ResolvePlaceholder(ITargetSettings tarset, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
    {
      string stResolutionInfoDummy;
      bool bHasBeenRedirectedDummy;
      return ResolvePlaceholder(tarset, Guid.Empty, stPlaceholderName, stDefaultLibrary, false, out stDefaultNamespace, out stResolutionInfoDummy, out bHasBeenRedirectedDummy);
    }

    /// <summary>
    /// Collects distinct non-empty placeholder names from the active profile, or from the newest
    /// profile without a primary project; extension libraries are not included, and exact
    /// duplicates collapse in the dictionary.
    /// </summary>
    public string[] GetPlaceholderNames(ITargetSettings tarset)
    {
      Dictionary<string, string> allPlaceholders = new Dictionary<string, string>();
      VisualizationProfile prof = null;
      if (APEnvironment.Engine.Projects.PrimaryProject != null)
      {
        prof = VisualProfileManager.Singleton._ActiveProfile;
      }
      else
      {
        //search for the newest profile
        prof = (VisualizationProfile)VisualProfileManager.Singleton.FindNewestProfile();
      }
      if (null != prof)
      {
        foreach (SingleLibraryInformation singleLibInfo in prof.ProfileInfo.Libraries._Libraries)
          if (false == string.IsNullOrEmpty(singleLibInfo.PlaceholderName))
            allPlaceholders[singleLibInfo.PlaceholderName] = singleLibInfo.PlaceholderName;
      }
      return new List<string>(allPlaceholders.Keys).ToArray();
    }

    //CR 23864 - for support of 'place holder' functionality of compiler
    public string ResolvePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary, bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected)
    {
      // Every return path leaves the outputs assigned: empty namespace, no info, not redirected,
      // unless a match overwrites them.
      stDefaultNamespace = string.Empty;
      bHasBeenRedirected = false;
      stResolutionInfo = null;

      VisualizationProfile actualProfile = null;
      IVisualizationProfileManager5 profileManager5 = null;

      if (actualProfile == null)
      {
        if (APEnvironment.Engine.Projects.PrimaryProject != null)
        {
          actualProfile = VisualProfileManager.Singleton._ActiveProfile;
        }
        else
        {
          //search for the newest profile
          actualProfile = (VisualizationProfile)VisualProfileManager.Singleton.FindNewestProfile();
        }
      }


      // With no profile available at all, the placeholder stays unresolved and null is returned.
      if (null == actualProfile)
        return null;

      VisualizationModeCache visuModeCache = null;
      // Mode checks apply only with a primary project; otherwise visuModeCache stays null, and
      // DoFurtherCheckForIntegratedVisu treats null as allowing resolution.
      if (null != APEnvironment.Engine.Projects.PrimaryProject)
      {
        visuModeCache = GetOrCreateCache(APEnvironment.Engine.Projects.PrimaryProject.Handle);
        Debug.Assert(null != visuModeCache);
        if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0) && visuModeCache.UseIntegratedVisu)
          return string.Empty;
        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0) && visuModeCache.LoadLibrariesSetInProfileNotYetSet)
        {
          profileManager5 = VisualProfileManager.Singleton as IVisualizationProfileManager5;
          visuModeCache.LoadLibrariesSetInProfile = CheckProfileAndExtensionForLoadLibraryValue(actualProfile, profileManager5);
        }
      }

      foreach (SingleLibraryInformation singleLibInfo in actualProfile.ProfileInfo.Libraries._Libraries)
      {
        // The check does not depend on the library entry; it yields an empty string when the
        // project is integrated-only and neither the profile nor an extension asks to load
        // libraries. With an empty library list it is skipped here.
        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0) && !DoFurtherCheckForIntegratedVisu(visuModeCache))
          return string.Empty;

        // Names compare case-insensitively, the first matching entry wins, and profile entries
        // take precedence over extension entries.
        if (singleLibInfo.PlaceholderName.Equals(stPlaceholderName, StringComparison.OrdinalIgnoreCase))
        {
          stDefaultNamespace = Utilities.GetLibraryDefaultNamespace(singleLibInfo.DisplayName);
          stResolutionInfo = Strings.ResolutionInfoActiveVisuProfile;
          return singleLibInfo.DisplayName;
        }
      }

      // If resolution via actual profile failed => check visualization profile extensions
      if (null == profileManager5)
        profileManager5 = VisualProfileManager.Singleton as IVisualizationProfileManager5;

      // Reached only when the profile had no match; extensions are searched in the order
      // ActiveExtensions yields them.
      if (null != profileManager5 && null != profileManager5.ActiveExtensions)
      {
        foreach (IVisualizationProfile activeExtension in profileManager5.ActiveExtensions)
        {
          foreach (SingleLibraryInformation singleLibInfo in (activeExtension as VisualizationExtension).ProfileInfo.Libraries._Libraries)
          {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0) && !DoFurtherCheckForIntegratedVisu(visuModeCache))
              return string.Empty;

            if (singleLibInfo.PlaceholderName.Equals(stPlaceholderName, StringComparison.OrdinalIgnoreCase))
            {
              stDefaultNamespace = Utilities.GetLibraryDefaultNamespace(singleLibInfo.DisplayName);
              stResolutionInfo = Strings.ResolutionInfoActiveVisuProfile;
              return singleLibInfo.DisplayName;
            }
          }
        }
      }


      // resolution failed
      return null;
    }

    /// <summary>
    /// True if the active profile or any active extension sets LoadLibrariesIntoProject; false
    /// otherwise, including when the profile's ProfileInfo2 is not an IProfileInformation2.
    /// </summary>
    private bool CheckProfileAndExtensionForLoadLibraryValue(VisualizationProfile activeProfile, IVisualizationProfileManager5 profileManager5)
    {
      if ((activeProfile != null) && (activeProfile.ProfileInfo2 is IProfileInformation2))
      {
        if (((IProfileInformation2)activeProfile.ProfileInfo2).LoadLibrariesIntoProject)
          return true;
      }

      if (profileManager5 != null && null != profileManager5.ActiveExtensions)
      {
        foreach (IVisualizationProfile activeExtension in profileManager5.ActiveExtensions)
        {
          if (((IProfileInformation2)(activeExtension as VisualizationExtension).ProfileInfo2).LoadLibrariesIntoProject)
            return true;
        }
      }
      return false;
    }


    /// <summary>
    /// Returns false only when the cache reports integrated visualization only and the
    /// load-libraries flag is false. Example: UseIntegratedVisu true and LoadLibrariesSetInProfile
    /// false give false, and the caller returns an empty string. Reading UseIntegratedVisu may run
    /// CheckVisualizationMode.
    /// </summary>
    private bool DoFurtherCheckForIntegratedVisu(VisualizationModeCache cache)
    {
      if (null != cache && cache.UseIntegratedVisu)
      {
        if (cache.LoadLibrariesSetInProfile == false)
          return false;
        else
          return true;
      }

      return true;
    }

#endregion
  }
}
