// Part 115's own class, missing from the first commit (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElemRepository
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
