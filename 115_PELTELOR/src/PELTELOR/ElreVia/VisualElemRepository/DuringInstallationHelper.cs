// Defines the placeholders of an
// installation for the library resolution while it is in use, and lets them go at its end.
using System;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class DuringInstallationHelper : IDisposable
    {
        public DuringInstallationHelper(LibraryPlaceholderDefinitions placeholdersToDefine)
        {
            if (placeholdersToDefine != null)
                VisuRepositoryInstallationResolver.Singleton.DefinePlaceholders(placeholdersToDefine);
            VisuLibraryResolver.EnableDuringInstallation();
        }

        public void Dispose()
        {
            VisuLibraryResolver.DisableDuringInstallation();
            VisuRepositoryInstallationResolver.Singleton.ResetFailedResolutions();
        }
    }
}
