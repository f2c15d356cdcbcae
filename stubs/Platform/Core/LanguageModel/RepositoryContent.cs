// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core.LanguageModel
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
