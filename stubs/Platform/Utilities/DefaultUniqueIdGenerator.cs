// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class DefaultUniqueIdGenerator
    {
        public long GetNext(bool bMarkAsUsed)
        {
            throw new NotImplementedException();
        }

        public void Use(long nId)
        {
            throw new NotImplementedException();
        }

        public string StoreToString()
        {
            throw new NotImplementedException();
        }

        public void RestoreFromString(string st)
        {
            throw new NotImplementedException();
        }

        public bool IsUsed(long nId)
        {
            throw new NotImplementedException();
        }

        public void Reset()
        {
            throw new NotImplementedException();
        }
    }
}
