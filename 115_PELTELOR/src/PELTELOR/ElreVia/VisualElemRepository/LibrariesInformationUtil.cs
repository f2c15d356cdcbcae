// Part 115's own class, missing from the first commit (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class LibrariesInformationUtil
    {
        public static LibraryPlaceholderDefinitions CreateVisuLibraryPlaceholderDefinitionsIf(string stMainLib)
        {
            throw new NotImplementedException();
        }

        public static string[] GetDependantLibrariesFromLoadedLib(object library)
        {
            throw new NotImplementedException();
        }

        public static LibraryPropertiesInformation GetLibraryPropertyInformation(string key)
        {
            throw new NotImplementedException();
        }
        public static object VisuLibraryPlaceholderName(object installationLibrary)
        {
            throw new NotImplementedException();
        }
    }
}
