// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class WriteRepositoryInfoAction
    {
        public WriteRepositoryInfoAction(string repositoryInfoFile, PELTELOR.ElreVia.Core.LanguageModel.RepositoryContent content, bool bConvertedCodeDrawingMode)
        {
        }
        public void Redo()
        {
            throw new System.NotImplementedException();
        }
    }
}
