// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class LibrariesInformationUtil
    {
        public static PELTELOR.ElreVia.Core.LanguageModel.LibraryPlaceholderDefinitions CreateVisuLibraryPlaceholderDefinitionsIf(string stMainLib)
        {
            throw new System.NotImplementedException();
        }

        public static string[] GetDependantLibrariesFromLoadedLib(object library)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.Objects.LibraryPropertiesInformation GetLibraryPropertyInformation(string key)
        {
            throw new System.NotImplementedException();
        }
        public static object VisuLibraryPlaceholderName(object installationLibrary)
        {
            throw new System.NotImplementedException();
        }
    }
}
