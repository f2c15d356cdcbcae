// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    public class RedundancyHelper
    {
        public static object GetRedundancyInfo(int handle)
        {
            throw new NotImplementedException();
        }
    }
}
