// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class WriteInputInformationAction
    {
        public WriteInputInformationAction(string inputsFile, RepositoryContent content)
        {
        }
        public void Redo()
        {
            throw new NotImplementedException();
        }
    }
}
