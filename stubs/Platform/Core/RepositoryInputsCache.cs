// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core
{
    public class RepositoryInputsCache
    {
        public RepositoryInputsCache(IVisualElementRepository6 arg0)
        {
        }
        public void Invalidate()
        {
            throw new NotImplementedException();
        }

        public IVisualElementInputInformation this[string stTypeName]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
    }
}
