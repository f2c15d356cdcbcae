// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager14 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager13
    {
        object TypeInfo { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IScanner CreateScanner(string stName, bool arg1, bool arg2, bool arg3, bool arg4);

        void PutLanguageModel(PELTELOR.ElreVia.TraceObject.ITraceObject7 arg0, bool arg1);
    }
}
