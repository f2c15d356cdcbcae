/*
 * Extends the default-library resolver so that, across calls on the same instance, the same
 * library, matched by title and vendor with case ignored, resolves to the newest version seen so
 * far. The base result is parsed into a key and a version and compared with the remembered entry
 * in a dictionary that only grows.
 */
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
  class VisuUseDefaultInNewestUsedVersionResolver : VisuUseDefaultLibraryResolver
  {
    /// <summary>
    /// Identifies a library without its version: title and vendor lowercased with the invariant
    /// culture, so keys differing only in case are equal.
    /// </summary>
    private class Key
    {
      private readonly string _title;
      private readonly string _vendor;

      internal Key(string title, string vendor)
      {
        System.Diagnostics.Debug.Assert(title != null, "title != null");
        System.Diagnostics.Debug.Assert(vendor != null, "vendor != null");

        _title = title.ToLowerInvariant();
        _vendor = vendor.ToLowerInvariant();
      }

      public override int GetHashCode()
      {
        return _title.GetHashCode() ^ _vendor.GetHashCode();
      }

      public override bool Equals(object obj)
      {
        var other = obj as Key;
        return other._vendor == _vendor && other._title == _title;
      }
    }
    Dictionary<Key, Tuple<Version, string>> _dictUnversionedLibIdent2VersionAndDisplayname = new Dictionary<Key, Tuple<Version, string>>();
    
    
    //CR 23864 - for support of 'place holder' functionality of compiler
    public override string ResolvePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary, bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected)
    {
      // A null from the base resolver, meaning no default library, passes through without touching
      // the dictionary.
      string defaultLib = base.ResolvePlaceholder(tarset, appObjectGuid, stPlaceholderName, stDefaultLibrary, bConsiderRedirection, out stDefaultNamespace, out stResolutionInfo, out bHasBeenRedirected);
      if (null == defaultLib)
        return null;

      return DeriveOptimalVersion(defaultLib);
    }
    
    /// <summary>
    /// Example: a first call with version 1.0 stores and returns it, a later call with 2.0 replaces
    /// the entry and returns 2.0, and a call with 1.5 after that returns the stored 2.0 display
    /// name. An unversioned (null) library replaces the entry, and once one is stored every later
    /// call returns its own argument unchanged.
    /// </summary>
    private string DeriveOptimalVersion(string defaultLib)
    {
      System.Diagnostics.Debug.Assert(defaultLib != null, "defaultLib != null");

      System.Version ver;
      Key key = GetKeyAndVersion(defaultLib, out ver);
      Tuple<Version, string> knownValues;
      if (!_dictUnversionedLibIdent2VersionAndDisplayname.TryGetValue(key, out knownValues))
      {
        _dictUnversionedLibIdent2VersionAndDisplayname.Add(key, new Tuple<Version, string>(ver, defaultLib));
        return defaultLib;
      }

      if (knownValues.Item1 == null)
        return defaultLib;

      // Equal versions fall through and return the stored display name.
      if (ver == null || knownValues.Item1 < ver)
      {
        _dictUnversionedLibIdent2VersionAndDisplayname[key] = new Tuple<Version, string>(ver, defaultLib);
        return defaultLib;
      }

      return knownValues.Item2;
    }

    private Key GetKeyAndVersion(string displayName, out System.Version ver)
    {
      string title, version, vendor;
      System.Diagnostics.Trace.Assert(APEnvironment.LibraryLoader.ParseDisplayName(displayName, out title, out version, out vendor), "APEnvironment.LibraryLoader.ParseDisplayName(displayName, out title, out version, out vendor)");
      // A version containing "*" counts as unversioned and yields null.
      if (version.Contains("*"))
        ver = null;
      else
        System.Diagnostics.Trace.Assert(Version.TryParse(version, out ver), "Version.TryParse(version, out ver)");

      return new Key(title, vendor);
    }
  }
}
