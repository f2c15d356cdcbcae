// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class CAMProperty
    {
        public CAMProperty()
        {
        }
        public object Clone()
        {
            throw new NotImplementedException();
        }
    }
}
