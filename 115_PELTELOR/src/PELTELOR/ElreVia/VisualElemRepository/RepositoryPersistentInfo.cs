// What the "repositoryinfo" file of a
// profile holds: the type names of its elements, its code generation types and property
// categories, and whether it draws with converted code.
using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Built from a content with the second constructor and read back through the getters. The
    /// fields are stored under their DefaultSerialization names.
    /// </summary>
    [TypeGuid("{0b1a6c39-54d6-4f2e-9a8e-3c7d51f2a604}")]
    public class RepositoryPersistentInfo : GenericObject2
    {
        /// <summary>
        /// Initialized so a fresh instance has an empty index rather than null.
        /// </summary>
        [DefaultSerialization("ElementsIndex")]
        private ElementsIndex _elementsIndex = new ElementsIndex();

        [DefaultSerialization("ConvertedCodeDrawingMode")]
        private bool _bConvertedCodeDrawingMode;

        /// <summary>
        /// These hashtables stay null unless the given content is a RepositoryContent that has the
        /// matching map.
        /// </summary>
        [DefaultSerialization("TypesMap")]
        private Hashtable _htTypesMap;

        [DefaultSerialization("CategoriesMap")]
        private Hashtable _htCategoriesMap;

        [DefaultSerialization("CategoryDefaultValues")]
        private Hashtable _htCategoryDefaultValues;

        [DefaultSerialization("CategoriesLibraryPaths")]
        private Hashtable _htCategoriesLibraryPaths;

        [DefaultSerialization("CategoriesLocalizationKeys")]
        private Hashtable _htCategoriesLocalizationKeys;

        public RepositoryPersistentInfo()
        {
        }

        /// <summary>
        /// content and its Elements must not be null. The type names keep element order, so three
        /// elements give a three-name index.
        /// </summary>
        public RepositoryPersistentInfo(IRepositoryContent2 content, bool bConvertedCodeDrawingMode)
        {
            string[] typeNames = new string[content.Elements.Length];
            for (int i = 0; i < typeNames.Length; i++)
                typeNames[i] = content.Elements[i].TypeName;
            _elementsIndex = new ElementsIndex(typeNames);
            // The drawing mode comes from the parameter, not from the content's own
            // ConvertedCodeDrawingMode.
            _bConvertedCodeDrawingMode = bConvertedCodeDrawingMode;
            // Only a RepositoryContent exposes the type and category maps. Any other
            // IRepositoryContent2 stores just the type names and the drawing mode.
            RepositoryContent rc = content as RepositoryContent;
            if (rc != null && rc.TypesMap != null)
                _htTypesMap = rc.TypesMap.ToHashtable();
            if (rc != null && rc.CategoriesMap != null)
            {
                // All four category tables are taken together from one CategoriesMap; without one,
                // all four stay null.
                _htCategoriesMap = rc.CategoriesMap.CategoriesMap;
                _htCategoryDefaultValues = rc.CategoriesMap.CategoryDefaultValues;
                _htCategoriesLibraryPaths = rc.CategoriesMap.CategoriesLibraryPaths;
                _htCategoriesLocalizationKeys = rc.CategoriesMap.CategoriesLocalizationKeys;
            }
        }

        public ElementsIndex ElementsIndex { get { return _elementsIndex; } }

        public bool ConvertedCodeDrawingMode { get { return _bConvertedCodeDrawingMode; } }

        public Hashtable TypesMap { get { return _htTypesMap; } }

        public Hashtable CategoriesMap { get { return _htCategoriesMap; } }

        public Hashtable CategoryDefaultValues { get { return _htCategoryDefaultValues; } }

        public Hashtable CategoriesLibraryPaths { get { return _htCategoriesLibraryPaths; } }

        public Hashtable CategoriesLocalizationKeys { get { return _htCategoriesLocalizationKeys; } }
    }
}
