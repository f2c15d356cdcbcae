// Part 115's own class, missing from the first commit (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class RepositoryElementsCache
    {
        public RepositoryElementsCache(IVisualElementRepository6 arg0)
        {
        }
        public void Invalidate()
        {
            throw new NotImplementedException();
        }

        public IVisualElementIdentification this[string stTypeName]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
    }
}
