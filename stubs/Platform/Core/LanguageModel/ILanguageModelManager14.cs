// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager14 : ILanguageModelManager13
    {
        object TypeInfo { get; }

        IScanner CreateScanner(string stName, bool arg1, bool arg2, bool arg3, bool arg4);

        void PutLanguageModel(ITraceObject7 arg0, bool arg1);
    }
}
