/*
 * Resolves a placeholder name to a library name by trying sources in a fixed order: library object
 * redirections below the application, the parent device's resolver, the target settings entry,
 * second-level resolvers, the library profile, and finally the caller's default library, with
 * several steps gated on compiler version. A name that ManagedLibraryMgr can find is replaced by
 * that library's display name, and its default namespace is returned alongside it. A static cache,
 * shared by all instances, holds library object GUIDs for the primary project and is invalidated
 * through engine and object events. Second-level resolvers are created lazily, once per instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.LibManObject
{
  /// <summary>
  /// This object resolves placeholder names by checking the placeholder libraries entry in device's target settings.
  /// </summary>
  [TypeGuid("{b303f5ce-75ff-4668-a777-7da8debb449c}")]
  public class PlaceholderResolution : ILibraryPlaceholderResolution4
  {
    /// <summary>
    /// Shared by every instance; it starts tracking whichever primary project exists when the type
    /// is initialized and follows later switches through the BeforePrimaryProjectSwitched event.
    /// </summary>
    private static LibManObjectCache s_lmoCache = new LibManObjectCache();

    #region ILibraryPlaceholderResolution Members

    /// <summary>
    /// Tries the target settings entry, then second-level resolvers, then the library profile.
    /// Second-level resolvers run even when tarset is null.
    /// </summary>
    public string ResolvePlaceholder(ITargetSettings tarset, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
    {
      stDefaultNamespace = string.Empty;
      // For placeholder "Foo" the key is library-management\placeholder-libraries\Foo.
      string stKey = string.Format(@"library-management\placeholder-libraries\{0}", stPlaceholderName);

      String resolved = null;
      if (tarset != null)
        resolved = tarset.GetStringValue(stKey, null);
      
      // A non-null second-level answer is returned at once, skipping FindLibrary, so it is not
      // swapped for a display name.
      if (resolved == null || resolved == string.Empty)
      {
        string stNamespace2ndLevel;
        string stDummyError;
        string resolvedLib2ndLevel = Do2ndLevelLibResolution(tarset, stPlaceholderName, stDefaultLibrary, out stNamespace2ndLevel, out stDummyError);
        if (resolvedLib2ndLevel != null)
        {
          stDefaultNamespace = stNamespace2ndLevel;
          return resolvedLib2ndLevel;
        }
      }

      if (string.IsNullOrEmpty(resolved)) {
        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0) && APEnvironment.ManagedLibraryMgr.LibraryProfileMgr != null) {
          ILibraryProfileEntry entry = APEnvironment.ManagedLibraryMgr.LibraryProfileMgr.Resolve(stPlaceholderName);
          if (entry != null) resolved = entry.Resolution;
        }
      }

        if (tarset == null && string.IsNullOrEmpty(resolved))
        {
          resolved = stDefaultLibrary;
          if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq (3, 5, 2, 0) && APEnvironment.ManagedLibraryMgr.LibraryProfileMgr is ILibraryProfileManager3)
          {
            ILibraryProfileEntry entry = ((ILibraryProfileManager3)APEnvironment.ManagedLibraryMgr.LibraryProfileMgr).Resolve (stPlaceholderName, true);
            if (entry != null)
              resolved = entry.Resolution;
          }
          return resolved;
        }

        if (string.IsNullOrEmpty(resolved))
      {
        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
        {//Do not use stDefaultLibrary if resolved we found a not yet mapped placeholder
          resolved = null;
        }
        else
        {
          return stDefaultLibrary;
        }
      }

      IManagedLibraryRepository repository;
      IManagedLibrary managedLibrary = null;
      if (resolved != null)
      {
        managedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(resolved, out repository);
      }
      // A name that no repository knows is returned unchanged with an empty namespace.
      if (managedLibrary == null)
        return resolved;

      stDefaultNamespace = Common.GetDefaultNamespace(managedLibrary);

      return managedLibrary.DisplayName;
    }

    /// <summary>
    /// Same resolution, discarding the name that was found before the display name replaced it.
    /// </summary>
    public string ResolvePlaceholder(ITargetSettings tarset, System.Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary, bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected)
    {
      string resolvedLib;
      return ResolvePlaceholder (tarset, appObjectGuid, stPlaceholderName, stDefaultLibrary, bConsiderRedirection, out stDefaultNamespace, out stResolutionInfo, out bHasBeenRedirected, out resolvedLib);
    }

    /// <summary>
    /// stResolutionInfo names the source of the result. resultWithPreservedAsterisk receives the
    /// string the source produced, before FindLibrary replaces it with the display name; on early
    /// returns it equals the return value.
    /// </summary>
    public string ResolvePlaceholder(ITargetSettings tarset, System.Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary, bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected, out string resultWithPreservedAsterisk)
    {
      stDefaultNamespace = string.Empty;
      stResolutionInfo = null;      
      string resolved = null;
      bHasBeenRedirected = false;

      IProject prim = APEnvironment.Engine.Projects.PrimaryProject;

      // Redirections are looked up only when requested, for a non-null name and with an open
      // primary project.
      if (bConsiderRedirection && stPlaceholderName != null && prim != null)
      {
        IEnumerable<IMetaObjectStub> stubs;
        if (appObjectGuid == Guid.Empty)
        {
          //OfflineManagement library cares about libraries which are not compiled within device application (FolderRef from project root dir) 
          //therefore we have to consider Lmos which are below project root dir
          if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
          {
            stubs = s_lmoCache.GetLmoStubs(Guid.Empty);
          }
          else
          {
            stubs = new IMetaObjectStub[0];
          }
        }
        else if(APEnvironment.ObjectMgr.ExistsObject(prim.Handle, appObjectGuid))
        {
         stubs = s_lmoCache.GetLmoStubs(appObjectGuid);
        }
        else
        {//obsolet app object belongs to project node
          // An application GUID that does not exist in the primary project gets no redirection
          // lookup.
          stubs = new IMetaObjectStub[0];
        }

        // The first library object whose redirection returns non-null wins; the order is that of
        // the cached GUID array.
        foreach (IMetaObjectStub mos in stubs) 
        {
          ILibManObject5 lmo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as ILibManObject5;
          if (lmo != null && lmo.PlaceholderRedirection != null)
          {
            resolved = lmo.PlaceholderRedirection.GetRedirectedPlaceholderResolution(stPlaceholderName);
            if (resolved != null)
            {
              stResolutionInfo = Strings.ResolutionInfoRedirection;
              bHasBeenRedirected = true;
              break;
            }
          }
        }
      }
      if(resolved == null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,0))
      {
        // if app object is below device then check device for redirection
        if(prim != null && APEnvironment.ObjectMgr.ExistsObject(prim.Handle, appObjectGuid)) 
        {
          IMetaObjectStub deviceMetaObject = Common.GetParentDeviceObject(prim.Handle, appObjectGuid);
          // The declared object type is checked before the object is loaded, so the cast below
          // holds.
          if(deviceMetaObject != null && typeof(IDeviceObjectPlaceholderResolver).IsAssignableFrom(deviceMetaObject.ObjectType))
          {
            resolved = ((IDeviceObjectPlaceholderResolver)APEnvironment.ObjectMgr.GetObjectToRead(deviceMetaObject.ProjectHandle, deviceMetaObject.ObjectGuid).Object).PlaceholderResolution(stPlaceholderName);
            if(!string.IsNullOrEmpty(resolved))
            {
              stResolutionInfo = Strings.ResolutionInfoSubDevice;
            }
          }
        }
      }

      if (string.IsNullOrEmpty (resolved))
      {
        string stKey = string.Format(@"library-management\placeholder-libraries\{0}", stPlaceholderName);

        // An empty string from the device object also falls through to this lookup. The
        // info is set before the value is known; later steps overwrite it or clear it.
        if (tarset != null)
        {
          resolved = tarset.GetStringValue(stKey, null);
          stResolutionInfo = Strings.ResolutionInfoDevice;
        }
      }

      // As in the shorter overload, a second-level answer returns immediately with its own
      // namespace and info, bypassing FindLibrary.
      if (resolved == null || resolved == string.Empty)
      {
        string stNamespace2ndLevel;
        string stResolutionInfo2ndLevel;
        string resolvedLib2ndLevel = Do2ndLevelLibResolution(tarset, stPlaceholderName, stDefaultLibrary, out stNamespace2ndLevel, out stResolutionInfo2ndLevel);
        if (resolvedLib2ndLevel != null)
        {
          stDefaultNamespace = stNamespace2ndLevel;
          stResolutionInfo = stResolutionInfo2ndLevel;
          resultWithPreservedAsterisk = resolvedLib2ndLevel;
          return resolvedLib2ndLevel;
        }
      }

      if (string.IsNullOrEmpty(resolved)) {
        // A profile hit overwrites the device info that may have been set above.
        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0) && APEnvironment.ManagedLibraryMgr.LibraryProfileMgr != null) {
          ILibraryProfileEntry entry = APEnvironment.ManagedLibraryMgr.LibraryProfileMgr.Resolve(stPlaceholderName);
          if (entry != null){
            resolved = entry.Resolution;
            stResolutionInfo = Strings.ResolutionInfoLibraryProfile;
          }
        }
      }

      // With no target settings, the info stays "default library" even when the profile's
      // Resolve(name, true) replaces the value.
      if (tarset == null && string.IsNullOrEmpty(resolved))
      {
        stResolutionInfo = Strings.ResolutionInfoDefaultLibrary;
        resolved = stDefaultLibrary;
        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq (3, 5, 2, 0) && APEnvironment.ManagedLibraryMgr.LibraryProfileMgr is ILibraryProfileManager3)
        {
          ILibraryProfileEntry entry = ((ILibraryProfileManager3)APEnvironment.ManagedLibraryMgr.LibraryProfileMgr).Resolve (stPlaceholderName, true);
          if (entry != null)
            resolved = entry.Resolution;
        }
        resultWithPreservedAsterisk = resolved;
        return resolved;
      }

      if (string.IsNullOrEmpty(resolved))
      {
        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
        {//Do not use stDefaultLibrary if resolved we found a not yet mapped placeholder
          resolved = null;
          stResolutionInfo = null;
        }
        else
        {
          stResolutionInfo = Strings.ResolutionInfoDefaultLibrary;
          resultWithPreservedAsterisk = stDefaultLibrary;
          return stDefaultLibrary;
        }
      }

      IManagedLibraryRepository repository;
      IManagedLibrary managedLibrary = null;
      if(resolved != null)
      {
        managedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(resolved, out repository);
      }
      // Assigned before the display-name substitution below.
      resultWithPreservedAsterisk = resolved;
      if(managedLibrary == null)
      {
        return resolved;
      }
      
      stDefaultNamespace = Common.GetDefaultNamespace(managedLibrary);

      return managedLibrary.DisplayName;
    }

    public bool IsDevicePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string placeholderName)
    {
      IProject prim = APEnvironment.Engine.Projects.PrimaryProject;
      string key;

      // if app object is below device then check device for redirection
      if (prim != null && APEnvironment.ObjectMgr.ExistsObject(prim.Handle, appObjectGuid) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
      {
        IMetaObjectStub deviceMetaObject = Common.GetParentDeviceObject(prim.Handle, appObjectGuid);
        if (deviceMetaObject != null && typeof(IDeviceObjectPlaceholderResolver).IsAssignableFrom(deviceMetaObject.ObjectType))
        {
          string resolved = ((IDeviceObjectPlaceholderResolver)APEnvironment.ObjectMgr.GetObjectToRead(deviceMetaObject.ProjectHandle, deviceMetaObject.ObjectGuid).Object).PlaceholderResolution(placeholderName);
          if (!string.IsNullOrEmpty(resolved))
          {
            return true;
          }
        }
      }

      key = string.Format(@"library-management\placeholder-libraries\{0}", placeholderName);
      if (tarset != null && !string.IsNullOrEmpty(tarset.GetStringValue(key, null)))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Read from the type's own TypeGuid attribute by reflection; Do2ndLevelLibResolution passes it
    /// to each second-level resolver.
    /// </summary>
    public static Guid TypeGuid
    {
      get
      {
        return ((TypeGuidAttribute)(typeof(PlaceholderResolution).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])).Guid;
      }
    }

    #endregion
    
    #region private methods

    /// <summary>
    ///   look for 2nd level resolver
    /// </summary>
    private string Do2ndLevelLibResolution(ITargetSettings targetSettings, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo)
    {
      // Created on the first call per instance and reused afterwards.
      if (_2ndLevelResolvers == null)
      {
        _2ndLevelResolvers = APEnvironment.CreateSecondLevelPlaceholderResolutions();
      }
      //give the additional 2nd level resolutions a chance
      foreach (ISecondLevelPlaceholderResolution resolver in _2ndLevelResolvers)
      {
        // Resolvers implementing ISecondLevelPlaceholderResolution2 supply their own info. Older
        // ones get the generic second-level info, but only when they return a name.
        ISecondLevelPlaceholderResolution2 resolverEx = resolver as ISecondLevelPlaceholderResolution2;

        string resolutionInfo = null;
        string resolvedLib2ndLevel;
        if (resolverEx != null)
        {
          resolvedLib2ndLevel = resolverEx.ResolvePlaceholder(targetSettings, TypeGuid, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace, out resolutionInfo);
        }
        else
        {
          resolvedLib2ndLevel = resolver.ResolvePlaceholder(targetSettings, TypeGuid, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace);
          if (resolvedLib2ndLevel != null)
          {
            resolutionInfo = Strings.ResolutionInfo2ndLevel;
          }
        }
        // The first non-null name wins. Each resolver call writes stDefaultNamespace even when it
        // returns null, which is why both outputs are reset after the loop.
        if (resolvedLib2ndLevel != null)
        {
          stResolutionInfo = resolutionInfo;
          return resolvedLib2ndLevel;
        }
      }
      stDefaultNamespace = null;
      stResolutionInfo = null;
      return null;
    }

    /// <summary>
    /// Placeholder names from target settings are added first, then every library profile entry's
    /// name; the array follows the set's CopyTo order.
    /// </summary>
    public string[] GetPlaceholderNames (ITargetSettings tarset)
    {
      LHashSet<string> set = new LHashSet<string> ();

      // A null tarset or a missing section leaves only the profile names.
      ITargetSection libMgtSection = (tarset != null) ? tarset.Sections["library-management"] : null;
      ITargetSection placeHoldersSection = (libMgtSection != null) ? libMgtSection.SubSections["placeholder-libraries"] : null;
      //libraries from target settings first
      if (placeHoldersSection != null)
      {
        foreach (ITargetSetting entry in placeHoldersSection.Settings)
        {
          set.Add(entry.Name);
        }
      }

      //then library profiles
      IEnumerable<ILibraryProfileEntry> profileEntries = APEnvironment.ManagedLibraryMgr.LibraryProfileMgr != null ? APEnvironment.ManagedLibraryMgr.LibraryProfileMgr.GetEntries() : Enumerable.Empty<ILibraryProfileEntry>();
      foreach (ILibraryProfileEntry profileEntry in profileEntries)
      {
        set.Add(profileEntry.PlaceholderName);
      }

      string[] retVal = new string[set.Count];
      set.CopyTo(retVal);
      return retVal;
    }

    /// <summary>
    /// An instance of a provider is sufficient to handle from 1 to n project.
    /// The provider depends on primary project that is why the instance can't be static.
    /// </summary>
    private IEnumerable<ISecondLevelPlaceholderResolution> _2ndLevelResolvers;
    #endregion

    #region inner helper classes
    /// <summary>
    /// Holds the GUIDs of all ILibManObject objects in the tracked project. The list is dropped on
    /// any object add or remove in that project, or on a primary project switch, and is rebuilt on
    /// the next GetLmoStubs call.
    /// </summary>
    private class LibManObjectCache : IDisposable
    {
      /// <summary>
      /// Stays -1 while no primary project exists.
      /// </summary>
      private int _projectHandle = -1;
      public LibManObjectCache()
      {
        IProject primProject = APEnvironment.Engine.Projects.PrimaryProject;
        if (primProject != null)
        {
          _projectHandle = primProject.Handle;
        }
        APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnBeforePrimaryProjectSwitched);
        APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
        APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
      }
      private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
      {
        // Any removal in the tracked project clears the list, whether or not the object was a
        // library object.
        if (e.MetaObject.ProjectHandle == _projectHandle)
        {
          _lmoGuids = null;
        }
      }
      private void OnObjectAdded(object sender, ObjectEventArgs e)
      {
        if(e.ProjectHandle == _projectHandle)
        {
          _lmoGuids = null;
        }
      }
      public void Dispose()
      {
        APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched -= new PrimaryProjectSwitchedEventHandler(OnBeforePrimaryProjectSwitched);
        APEnvironment.ObjectMgr.ObjectAdded -= new ObjectEventHandler(OnObjectAdded);
        APEnvironment.ObjectMgr.ObjectRemoved -= new ObjectRemovedEventHandler(OnObjectRemoved);
      
      }

      /// <summary>
      /// Re-points the cache at the incoming project, or at -1 when there is none, before the
      /// switch completes.
      /// </summary>
      void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
      {
        _projectHandle = -1;
        if (newProject != null)
        {
          _projectHandle = newProject.Handle;
        }
        _lmoGuids = null;
      }

      /// <summary>
      /// Only the GUIDs are cached; stubs are fetched again, so a library object moved to another
      /// parent is matched correctly without invalidation. Only direct children of appObjectGuid
      /// match, and the filtering is deferred until the caller enumerates.
      /// </summary>
      public IEnumerable<IMetaObjectStub> GetLmoStubs(Guid appObjectGuid)
      {
        if (APEnvironment.ObjectMgr.ExistsProject(_projectHandle))
        {
          if(_lmoGuids == null)
          {
            _lmoGuids = APEnvironment.ObjectMgr.GetAllObjects(_projectHandle)
              .Select((Guid objectGuid) => (APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, objectGuid)))
              .Where((IMetaObjectStub mos) => (typeof(ILibManObject).IsAssignableFrom(mos.ObjectType)))
              .Select((IMetaObjectStub mos) => (mos.ObjectGuid)).ToArray();
          }
          return _lmoGuids.Select((Guid objectGuid) => (APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, objectGuid)))
            .Where((IMetaObjectStub mos) => (mos.ParentObjectGuid == appObjectGuid));
        }
        return new IMetaObjectStub[0];
      }
      /// <summary>
      /// Null means the list must be rebuilt from GetAllObjects.
      /// </summary>
      private IEnumerable<Guid> _lmoGuids;
    
    }
    #endregion
  }
}
