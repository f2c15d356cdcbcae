// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class UnknownObject
    {
        public UnknownObject()
        {
        }

        public UnknownObject(Exception ex)
        {
        }
    }
}
