// The categories of the element properties,
// read from the comments of the element libraries' category tables (lines "PROPERTY = CATEGORY");
// "Columns" and "Default" name the categories of table columns and of properties not listed (without
// them, "Columns" and "Standard", as 113 names them without a repository).
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class PredefinedPropertiesCategoriesMap : IPredefinedPropertyCategories
    {
        private const string COLUMNS = "Columns";
        private const string DEFAULT = "Default";

        public PredefinedPropertiesCategoriesMap()
        {
            CategoriesMap = new Hashtable(StringComparer.OrdinalIgnoreCase);
            CategoryDefaultValues = new Hashtable(StringComparer.OrdinalIgnoreCase);
        }

        public PredefinedPropertiesCategoriesMap(Hashtable categoriesMap, Hashtable categoryDefaultValues)
            : this()
        {
            if (categoriesMap != null)
            {
                foreach (DictionaryEntry entry in categoriesMap)
                    CategoriesMap[entry.Key] = entry.Value;
            }
            if (categoryDefaultValues != null)
            {
                foreach (DictionaryEntry entry in categoryDefaultValues)
                    CategoryDefaultValues[entry.Key] = entry.Value;
            }
        }

        /// <summary>Property name to category.</summary>
        public Hashtable CategoriesMap { get; private set; }

        /// <summary>"Columns" and "Default" to their category.</summary>
        public Hashtable CategoryDefaultValues { get; private set; }

        /// <summary>Category to the library whose texts localize it.</summary>
        public Hashtable CategoriesLibraryPaths { get; set; }

        /// <summary>Category to its text id.</summary>
        public Hashtable CategoriesLocalizationKeys { get; set; }

        public string ColumnsCategory
        {
            get { return CategoryDefaultValues[COLUMNS] as string ?? COLUMNS; }
        }

        public string DefaultCategory
        {
            get { return CategoryDefaultValues[DEFAULT] as string ?? "Standard"; }
        }

        public void LoadFromComments(List<KeyValuePair<ISignature, string>> categoriesEntries)
        {
            foreach (KeyValuePair<ISignature, string> entry in categoriesEntries)
            {
                foreach (KeyValuePair<string, string> pair in CodegenerationTypesMap.ParseAssignments(entry.Value))
                {
                    if (string.Equals(pair.Key, COLUMNS, StringComparison.OrdinalIgnoreCase) || string.Equals(pair.Key, DEFAULT, StringComparison.OrdinalIgnoreCase))
                        CategoryDefaultValues[pair.Key] = pair.Value;
                    else
                        CategoriesMap[pair.Key] = pair.Value;
                    if (CategoriesLibraryPaths == null)
                        CategoriesLibraryPaths = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    CategoriesLibraryPaths[pair.Value] = entry.Key.LibraryPath;
                }
            }
        }
    }
}
