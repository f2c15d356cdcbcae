using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManEditor;

namespace PELTELOR.ElreVia.LibManObject
{
  /// <summary>
  /// This object resolves placeholder names by going into mapping unit.
  /// </summary>
  [TypeGuid("{25D4E584-14FF-45e0-9487-5AAA1FE2A598}")]
  public class MappingResolution : ILibraryPlaceholderResolutionEx3
  {

    #region ILibraryPlaceholderResolution Members
    /// <summary>
    /// Returns the name of the library registered under placeholder name (stPlaceholderName) or returns stPlaceholderName
    /// if not found.
    /// </summary>
    /// <param name="applicationObjectGuid">GUID of the device or application configuration object which should define this mapping.</param>
    /// <param name="stPlaceholderName">placeholder name</param>
    /// <param name="stDefaultLibrary">default library</param>
    /// <returns></returns>
    public string ResolvePlaceholder(System.Guid applicationObjectGuid, string stPlaceholderName, string stDefaultLibrary)
    {
      // no usage information
      string stResolutionInfo;

      // The resolution info is discarded by this overload.
      return ResolvePlaceholderInternal(applicationObjectGuid, stPlaceholderName, stDefaultLibrary, out stResolutionInfo);
    }

    /// <summary>
    /// Returns the name of the library registered under placeholder name (stPlaceholderName) or returns stPlaceholderName
    /// if not found. Also returns the default namespace of the resolved library.
    /// </summary>
    /// <param name="applicationObjectGuid">GUID of the device or application configuration object which should define this mapping.</param>
    /// <param name="stPlaceholderName">placeholder name</param>
    /// <param name="stDefaultLibrary">default library</param>
    /// <param name="stDefaultNamespace">default namespace of the resolved library</param>
    /// <returns></returns>
    public string ResolvePlaceholder(System.Guid applicationObjectGuid, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
    {
      // no usage information
      string stResolutionInfo;

      return ResolvePlaceholder(applicationObjectGuid, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace, out stResolutionInfo);
    }

    /// <summary>
    /// Returns the name of the library registered under placeholder name (stPlaceholderName) or returns stPlaceholderName
    /// if not found. Also returns the default namespace of the resolved library and the resolution info.
    /// </summary>
    /// <param name="applicationObjectGuid">GUID of the device or application configuration object which should define this mapping.</param>
    /// <param name="stPlaceholderName">placeholder name</param>
    /// <param name="stDefaultLibrary">default library</param>
    /// <param name="stDefaultNamespace">default namespace of the resolved library</param>
    /// <param name="stResolutionInfo">information about how the placeholder was resolved</param>
    /// <returns></returns>
    public string ResolvePlaceholder(System.Guid applicationObjectGuid, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo)
    {
      // evaluate mapping
      string placeholder = ResolvePlaceholderInternal(applicationObjectGuid, stPlaceholderName, stDefaultLibrary, out stResolutionInfo);

      IManagedLibraryRepository stub;
      // The lookup only supplies the namespace; the mapped name is returned as it is, never
      // replaced by a display name.
      IManagedLibrary library = APEnvironment.ManagedLibraryMgr.FindLibrary(placeholder, out stub);

      // Null when no repository has the library, so callers must handle null here, not an empty
      // string.
      stDefaultNamespace = library != null ? Common.GetDefaultNamespace(library) : null;

      return placeholder;
    }

    /// <summary>
    /// Asks the library mapping providers for a mapping of the placeholder.
    /// </summary>
    /// <param name="applicationObjectGuid">GUID of the device or application configuration object which should define this mapping.</param>
    /// <param name="stPlaceholderName"></param>
    /// <param name="stDefaultLibrary"></param>
    /// <param name="stResolutionInfo"></param>
    /// <returns></returns>
    public String ResolvePlaceholderInternal(Guid applicationObjectGuid, String stPlaceholderName, String stDefaultLibrary, out string stResolutionInfo)
    {
      // Providers are asked in order and the first non-null mapping wins. An empty string counts
      // as a mapping.
      stResolutionInfo = null;
      String resolvedLibName = null;

      foreach (ILibraryMappingProvider mappingProvider in APEnvironment.LibraryMappingProviders)
      {
        resolvedLibName = mappingProvider.GetMapping(applicationObjectGuid, stPlaceholderName);

        if (resolvedLibName != null)
        {
          stResolutionInfo = Strings.ResolutionInfoLibraryMapping;

          break;
        }
      }

      if (resolvedLibName == null)
      {
        // With no mapping, the placeholder name is returned and stResolutionInfo stays null. For
        // example, placeholder "X" returns "X".
        resolvedLibName = stPlaceholderName;
      }

      return resolvedLibName;
    }

    #endregion

    #region private methods

    public static Guid TypeGuid
    {
      get
      {
        // Read by reflection on every call; the attribute on this class is always present.
        return ((TypeGuidAttribute)(typeof(MappingResolution).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])).Guid;
      }
    }
    #endregion    
  }
}
