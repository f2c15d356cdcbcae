// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class WriteRepositoryInfoAction
    {
        public WriteRepositoryInfoAction(string repositoryInfoFile, RepositoryContent content, bool bConvertedCodeDrawingMode)
        {
        }
        public void Redo()
        {
            throw new NotImplementedException();
        }
    }
}
