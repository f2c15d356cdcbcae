// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class AxisSystemInterface
    {
        public AxisSystemConfigClass GetProperties()
        {
            throw new NotImplementedException();
        }
    }
}
