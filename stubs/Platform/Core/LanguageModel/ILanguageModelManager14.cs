// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager14 : ILanguageModelManager13
    {
        void PutLanguageModel(ITraceObject7 arg0, bool arg1);
    }
}
