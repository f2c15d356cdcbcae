// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class PredefinedPropertiesCategoriesMap
    {
        public PredefinedPropertiesCategoriesMap()
        {
        }

        public PredefinedPropertiesCategoriesMap(object categoriesMap, object categoryDefaultValues)
        {
        }
        public void LoadFromComments(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<PELTELOR.ElreVia.Core.LanguageModel.ISignature, string>> categoriesEntries)
        {
            throw new System.NotImplementedException();
        }
        public object CategoriesLocalizationKeys { get; set; }

        public object CategoriesLibraryPaths { get; set; }
    }
}
