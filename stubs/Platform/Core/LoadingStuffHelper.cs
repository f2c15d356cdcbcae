// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class LoadingStuffHelper
    {
        public LoadingStuffHelper()
        {
        }
        public void FinishLoadAllProjects(object arg0)
        {
            throw new NotImplementedException();
        }

        public void AssureLibraryLoadedWithDependencies(string stPrevVisuElemBaseLibrary, bool arg1, LibraryPlaceholderDefinitions placeholdersToDefineForPrev)
        {
            throw new NotImplementedException();
        }

        public void UndoAll()
        {
            throw new NotImplementedException();
        }

        public void AssurePrimaryProject()
        {
            throw new NotImplementedException();
        }
    }
}
