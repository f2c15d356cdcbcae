// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class RepositoryContent : PELTELOR.ElreVia.Core.VisualizationProfile
    {
        public static PELTELOR.ElreVia.VisualElemRepository.IRepositoryContent GetEmpty(object mySrc)
        {
            throw new System.NotImplementedException();
        }

        public RepositoryContent(PELTELOR.ElreVia.VisualElemRepository.IRepositorySource mySrc, PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification[] arg1, PELTELOR.ElreVia.VisualElemRepository.IVisualElementInputInformation[] arg2)
        {
        }
        public bool ConvertedCodeDrawingMode { get; set; }

        public PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification[] Elements { get; set; }

        public PELTELOR.ElreVia.VisualElemRepository.IVisualElementInputInformation[] Inputs { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.PersistantTextsTable PersistantTexts { get; set; }

        public PELTELOR.ElreVia.Utilities.PredefinedPropertiesCategoriesMap CategoriesMap { get; set; }

        public PELTELOR.ElreVia.Utilities.CodegenerationTypesMap TypesMap { get; set; }
        public string ContentAssembly { get; set; }
    }
}
