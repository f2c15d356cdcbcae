// Part 115's own class, missing from the first commit (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElemRepository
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
