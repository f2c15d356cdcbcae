// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IInputVariableType
    {
        PELTELOR.ElreVia.Core.LanguageModel.TypeClass AllowedTypeClass { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType Type { get; }
    }
}
