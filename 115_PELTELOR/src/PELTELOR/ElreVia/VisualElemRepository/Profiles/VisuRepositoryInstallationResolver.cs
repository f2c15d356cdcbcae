/*
 * Resolves placeholders through a table of explicitly defined pairs that map a placeholder to a
 * library display name, held by one shared instance. DefinePlaceholders fills the table, and
 * ResolvePlaceholder looks names up case-insensitively and records a miss, so callers can read
 * AnyResolutionFailed and the last failed name afterwards. Reset clears both the table and the
 * failure state, while ResetFailedResolutions clears only the failure state.
 */
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
  internal class VisuRepositoryInstallationResolver : ILibraryPlaceholderResolution3
  {
    bool _bResolutionFailed;
    string _stFailedLib;

    /// <summary>
    /// Maps a placeholder name to a library display name; keys compare ordinally and ignore case.
    /// </summary>
    Dictionary<string, string> _dictPlaceHolders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    private VisuRepositoryInstallationResolver()
    {
      // The private constructor throws if an instance already exists, so the Singleton getter is
      // the way to obtain one.
      if (s_Singleton != null)
      {
        throw new InvalidOperationException("There must be only one instance of VisuRepositoryInstallationResolver");
      }
      s_Singleton = this;
    }
 
    public void Reset()
    {
      _dictPlaceHolders.Clear();
      _stFailedLib = null;
      _bResolutionFailed = false;
    }

    public bool AnyResolutionFailed
    {
      get { return _bResolutionFailed; }
    }

    public string FailedPlaceholderResolution
    {
      get { return _stFailedLib; }
    }

    static VisuRepositoryInstallationResolver s_Singleton;
    /// <summary>
    /// Created on first access and reused on every later access.
    /// </summary>
    public static VisuRepositoryInstallationResolver Singleton
    {
      get
      {
        if (s_Singleton != null)
          return s_Singleton;

        s_Singleton = new VisuRepositoryInstallationResolver();

        return s_Singleton;
      }
    }

    public void DefinePlaceholders(LibraryPlaceholderDefinitions placeHolderDefs)
    {
      if (null == placeHolderDefs)
        throw new ArgumentNullException("placeHolderDefs");

      // A later definition of the same placeholder, in any casing, overwrites the earlier one.
      foreach (LibraryPlaceholderDefinition phDef in placeHolderDefs)
        _dictPlaceHolders[phDef.Placeholder] = phDef.Resolution;
    }

    public string ResolvePlaceholder(ITargetSettings tarset, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
    {
      string stResolutionInfoDummy;
      bool bHasBeenRedirectedDummy;
      return ResolvePlaceholder(tarset, Guid.Empty, stPlaceholderName, stDefaultLibrary, false, out stDefaultNamespace, out stResolutionInfoDummy, out bHasBeenRedirectedDummy);
    }

    public string[] GetPlaceholderNames(ITargetSettings tarset)
    {
      return new List<string>(_dictPlaceHolders.Keys).ToArray();
    }
    

    //CR 23864 - for support of 'place holder' functionality of compiler
    public string ResolvePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary, bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected)
    {
      stDefaultNamespace = null;
      stResolutionInfo = null;
      bHasBeenRedirected = false;

      string stTitleVersionVendor;
      if (!_dictPlaceHolders.TryGetValue(stPlaceholderName, out stTitleVersionVendor))
      {
        // Only the most recent failed name is kept; the flag stays set until Reset or
        // ResetFailedResolutions.
        _bResolutionFailed = true;
        _stFailedLib = stPlaceholderName;
        return null;
      }

      string stTitle, stVersion, stVendor;
      // A defined resolution that does not parse as a display name also returns null, but is not
      // recorded as a failure.
      if (!APEnvironment.LibraryLoader.ParseDisplayName(stTitleVersionVendor, out stTitle, out stVersion, out stVendor))
        return null;

      stDefaultNamespace = Utilities.GetLibraryDefaultNamespace(stTitleVersionVendor);
      stResolutionInfo = Strings.ResolutionInfoActiveVisuProfile;
      return stTitleVersionVendor;
    }

    internal void ResetFailedResolutions()
    {
      _stFailedLib = null;
      _bResolutionFailed = false;
    }
  }
}
