// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectNameNotUniqueException2 : Exception
    {
        public ObjectNameNotUniqueException2(int handle, Guid objectGuid, Guid subObjectGuid, string stName)
        {
        }
    }
}
