// What a repository profile holds: its
// elements, their inputs, texts, property categories and code generation types.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Holds a profile's content in memory. PersistantTexts, CategoriesMap, TypesMap and
    /// ContentAssembly start null and are set after construction.
    /// </summary>
    public class RepositoryContent : IRepositoryContent2
    {
        readonly IRepositorySource _src;

        /// <summary>
        /// The arrays are empty, not null, so loops over Elements and Inputs, as in
        /// InvalidateLocalization and RepositoryPersistentInfo, need no null check.
        /// </summary>
        public static RepositoryContent GetEmpty(IRepositorySource src)
        {
            return new RepositoryContent(src, new IVisualElementIdentification[0], new IVisualElementInputInformation[0]);
        }

        public RepositoryContent(IRepositorySource src, IVisualElementIdentification[] elements, IVisualElementInputInformation[] inputs)
        {
            _src = src;
            Elements = elements;
            Inputs = inputs;
        }

        public IRepositorySource Source
        {
            get { return _src; }
        }

        /// <summary>
        /// RepositoryPersistentInfo stores this drawing mode flag per profile.
        /// </summary>
        public bool ConvertedCodeDrawingMode { get; set; }

        public RepositoryDrawingMode DrawingMode { get; set; }

        public IVisualElementIdentification[] Elements { get; set; }

        public IVisualElementInputInformation[] Inputs { get; set; }

        public PersistantTextsTable PersistantTexts { get; set; }

        public PredefinedPropertiesCategoriesMap CategoriesMap { get; set; }

        public CodegenerationTypesMap TypesMap { get; set; }

        public string ContentAssembly { get; set; }

        /// <summary>The localized texts of the elements are read again when next asked for.</summary>
        internal void InvalidateLocalization()
        {
            // Elements must not be null here. Elements that are not VisualElementIdentification
            // are skipped.
            foreach (IVisualElementIdentification element in Elements)
            {
                VisualElementIdentification ident = element as VisualElementIdentification;
                if (ident != null)
                    ident.InvalidateLocalization();
            }
        }

        internal RepositoryContent Duplicate()
        {
            // This is a shallow copy. The duplicate shares the Elements and Inputs arrays, the
            // source and the tables with this object. Assigning a property on either is
            // independent, but changing an array element is seen by both.
            return (RepositoryContent)MemberwiseClone();
        }
    }
}
