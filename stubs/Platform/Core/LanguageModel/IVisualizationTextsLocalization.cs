// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVisualizationTextsLocalization
    {
        string GetLocalizedText(string stDisplayTextId, string stLanguageIdNeutral, out PELTELOR.ElreVia.Core.Documents.LocalizationResult locResult);

        void Initialize(string stLibraryId);
    }
}
