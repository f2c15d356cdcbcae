// Part 115's own class, missing from the first commit (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class RepositoryContent : VisualizationProfile
    {
        public static IRepositoryContent GetEmpty(object mySrc)
        {
            throw new NotImplementedException();
        }

        public RepositoryContent(IRepositorySource mySrc, IVisualElementIdentification[] arg1, IVisualElementInputInformation[] arg2)
        {
        }
        public bool ConvertedCodeDrawingMode { get; set; }

        public IVisualElementIdentification[] Elements { get; set; }

        public IVisualElementInputInformation[] Inputs { get; set; }

        public PersistantTextsTable PersistantTexts { get; set; }

        public PredefinedPropertiesCategoriesMap CategoriesMap { get; set; }

        public CodegenerationTypesMap TypesMap { get; set; }
        public string ContentAssembly { get; set; }
    }
}
