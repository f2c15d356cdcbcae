// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager6 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager5
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventArgs> SignatureChanged;

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext> LibraryContexts { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC GetConverterFromIEC();

        PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode signatureFromIECToElreVia);

        PELTELOR.ElreVia.Core.LanguageModel.IScanner CreateScanner(string stvalue, bool arg1, bool arg2, bool arg3, bool arg4);

        object CreateParser(PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner);
    }
}
