// Part 115's own class, missing from the first commit (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElemRepository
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
