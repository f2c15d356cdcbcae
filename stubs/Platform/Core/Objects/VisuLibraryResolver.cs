// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class VisuLibraryResolver
    {
        public static void EnableDuringInstallation()
        {
            throw new System.NotImplementedException();
        }

        public static void DisableDuringInstallation()
        {
            throw new System.NotImplementedException();
        }
        public static bool UseDefaultLibraryResolution { get; set; }
    }
}
