// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ImplementationObject
{
    public class VersionData
    {
        public static void GetElreViaVersion(out int major, out int minor, out int build, out long majorBuildNumber)
        {
            throw new NotImplementedException();
        }
    }
}
