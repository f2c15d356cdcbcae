/*
 * Acts as a fallback resolver that ignores the placeholder name and returns the supplied default
 * library, together with its default namespace and a resolution info marking it as the profile
 * default. It defines no placeholder names of its own, and its full ResolvePlaceholder is virtual,
 * so a derived resolver can post-process the result.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.ObjectManagerUtilities;

using System;

using VisualElemRepositoryRes = PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
  internal class VisuUseDefaultLibraryResolver : ILibraryPlaceholderResolution3
  {
    public string ResolvePlaceholder(ITargetSettings tarset, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
    {
      string stResolutionInfoDummy;
      bool bHasBeenRedirectedDummy;
      return ResolvePlaceholder(tarset, Guid.Empty, stPlaceholderName, stDefaultLibrary, false, out stDefaultNamespace, out stResolutionInfoDummy, out bHasBeenRedirectedDummy);
    }

    public string[] GetPlaceholderNames(ITargetSettings tarset)
    {
      //There are no placeholders defined for the default resolver. Therefore we return an array of zero elements here.
      return new string[0];
    }
    
    //CR 23864 - for support of 'place holder' functionality of compiler
    public virtual string ResolvePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary, bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected)
    {
      // Namespace and redirection flag are set before the null check, so they are assigned even
      // when nothing resolves.
      stDefaultNamespace = string.Empty;
      bHasBeenRedirected = false;

      // Without a default library the result is null, meaning unresolved, and the resolution info
      // is null.
      if (null == stDefaultLibrary)
      {
        stResolutionInfo = null;
        return null;
      }
      stDefaultNamespace = VisualElemRepositoryRes.Utilities.GetLibraryDefaultNamespace(stDefaultLibrary);
      stResolutionInfo = VisualElemRepositoryRes.Strings.ResolutionInfoVisuProfileDefault;
      return stDefaultLibrary;
    }
  }
}
