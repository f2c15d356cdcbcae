// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class VisuLibraryResolver
    {
        public static void EnableDuringInstallation()
        {
            throw new NotImplementedException();
        }

        public static void DisableDuringInstallation()
        {
            throw new NotImplementedException();
        }
        public static bool UseDefaultLibraryResolution { get; set; }
    }
}
