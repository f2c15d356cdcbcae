// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IInputVariableType2 : IInputVariableType
    {
    }
}
