// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class SwappedObject
    {
        public static void Set(ref SwappedObject mergeTargetOriginal, IObject obj)
        {
            throw new NotImplementedException();
        }
        public void Dispose()
        {
            throw new NotImplementedException();
        }

        public IObject GetObject()
        {
            throw new NotImplementedException();
        }
    }
}
