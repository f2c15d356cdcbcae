// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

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
        public void LoadFromComments(List<KeyValuePair<ISignature, string>> categoriesEntries)
        {
            throw new NotImplementedException();
        }
        public object CategoriesLocalizationKeys { get; set; }

        public object CategoriesLibraryPaths { get; set; }
    }
}
