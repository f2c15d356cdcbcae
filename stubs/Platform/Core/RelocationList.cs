// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class RelocationList
    {
        public RelocationList()
        {
        }
        public void AddRelocation(int iArea, int nOffset)
        {
            throw new NotImplementedException();
        }

        public void AddCallRelocation(int iArea, int nOffset, int nSignatureId)
        {
            throw new NotImplementedException();
        }

        public void Merge(IRelocationList irl)
        {
            throw new NotImplementedException();
        }

        public IRelocationList Duplicate()
        {
            throw new NotImplementedException();
        }
    }
}
