// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class WriteInputInformationAction
    {
        public WriteInputInformationAction(string inputsFile, PELTELOR.ElreVia.Core.LanguageModel.RepositoryContent content)
        {
        }
        public void Redo()
        {
            throw new System.NotImplementedException();
        }
    }
}
