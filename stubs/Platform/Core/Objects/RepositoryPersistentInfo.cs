// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public class RepositoryPersistentInfo
    {
        public object CategoriesLocalizationKeys { get; set; }

        public object CategoriesLibraryPaths { get; set; }

        public object CategoryDefaultValues { get; set; }

        public object CategoriesMap { get; set; }

        public bool ConvertedCodeDrawingMode { get; set; }

        public IElementsIndex ElementsIndex { get; set; }

        public object TypesMap { get; set; }
    }
}
