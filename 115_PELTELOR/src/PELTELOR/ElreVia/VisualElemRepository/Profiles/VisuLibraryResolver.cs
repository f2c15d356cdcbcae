// Which of the visualization library
// resolvers answers: the installation resolver while elements are installed, the default library
// resolver while asked to, else the active profile's resolver.

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    internal static class VisuLibraryResolver
    {
        private static int s_nInstallations;

        /// <summary>Nested installations count; the installation resolver answers until the last ends.</summary>
        public static void EnableDuringInstallation()
        {
            s_nInstallations++;
        }

        public static void DisableDuringInstallation()
        {
            if (s_nInstallations > 0)
                s_nInstallations--;
        }

        public static bool DuringInstallation
        {
            get { return s_nInstallations > 0; }
        }

        public static bool UseDefaultLibraryResolution { get; set; }
    }
}
