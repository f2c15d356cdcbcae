// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ImplementationObject
{
    public class VersionData
    {
        /// <summary>The running platform's version (the stand-in's assembly version).</summary>
        public static void GetElreViaVersion(out int major, out int minor, out int build, out long majorBuildNumber)
        {
            Version version = typeof(VersionData).Assembly.GetName().Version;
            major = version.Major;
            minor = version.Minor;
            build = version.Build;
            majorBuildNumber = version.Revision;
        }
    }
}
