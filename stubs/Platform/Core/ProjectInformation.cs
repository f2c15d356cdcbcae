// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ProjectInformation
    {
        public static object GetProfile(int projectHandle)
        {
            throw new NotImplementedException();
        }
    }
}
