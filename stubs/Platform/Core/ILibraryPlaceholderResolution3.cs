// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryPlaceholderResolution3 : ILibraryPlaceholderResolution2
    {
        string ResolvePlaceholder(ITargetSettings targetsettings, Guid applicationGuid, string placeHolder, string specificInfo, bool bConsiderRedirection, out string languageModelInfo, out string librarySource, out bool isPlaceholderWithoutResolution);
    }
}
