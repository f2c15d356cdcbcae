// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Documents;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVisualizationTextsLocalization
    {
        string GetLocalizedText(string stDisplayTextId, string stLanguageIdNeutral, out LocalizationResult locResult);

        void Initialize(string stLibraryId);
    }
}
