// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IVariableInputAssistantItem : PELTELOR.ElreVia.InputAssistant.IInputAssistantItem
    {
        PELTELOR.ElreVia.Core.LanguageModel.IVariable Variable { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext PreCompileContext { get; }
    }
}
