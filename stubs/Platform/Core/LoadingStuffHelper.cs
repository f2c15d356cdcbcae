// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class LoadingStuffHelper
    {
        public LoadingStuffHelper()
        {
        }
        public void FinishLoadAllProjects(object arg0)
        {
            throw new System.NotImplementedException();
        }

        public void AssureLibraryLoadedWithDependencies(string stPrevVisuElemBaseLibrary, bool arg1, PELTELOR.ElreVia.Core.LanguageModel.LibraryPlaceholderDefinitions placeholdersToDefineForPrev)
        {
            throw new System.NotImplementedException();
        }

        public void UndoAll()
        {
            throw new System.NotImplementedException();
        }

        public void AssurePrimaryProject()
        {
            throw new System.NotImplementedException();
        }
    }
}
