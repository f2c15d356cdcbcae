// What the repository reads about element
// libraries from the library manager.
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class LibrariesInformationUtil
    {
        /// <summary>The placeholders of a main element library, when there is one.</summary>
        public static LibraryPlaceholderDefinitions CreateVisuLibraryPlaceholderDefinitionsIf(string stMainLib)
        {
            return string.IsNullOrEmpty(stMainLib) ? null : new LibraryPlaceholderDefinitions(stMainLib);
        }

        /// <summary>The libraries the library depends on (display names), none when the library manager does not know it.</summary>
        public static string[] GetDependantLibrariesFromLoadedLib(string stLibrary)
        {
            IManagedLibrary library = stLibrary != null ? Utilities.FindLibraryByDisplayName(stLibrary) : null;
            return library != null && library.Dependencies != null ? library.Dependencies : new string[0];
        }

        public static LibraryPropertiesInformation GetLibraryPropertyInformation(string stLibrary)
        {
            IManagedLibrary library = stLibrary != null ? Utilities.FindLibraryByDisplayName(stLibrary) : null;
            return new LibraryPropertiesInformation(library != null ? library.ProjectInfo : null);
        }

        /// <summary>The placeholder that stands for an element library in projects: its title.</summary>
        public static string VisuLibraryPlaceholderName(string stLibrary)
        {
            return Utilities.GetLibraryDefaultNamespace(stLibrary);
        }
    }
}
