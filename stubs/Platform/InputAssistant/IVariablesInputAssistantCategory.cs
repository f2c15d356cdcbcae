// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IVariablesInputAssistantCategory : PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory
    {
        PELTELOR.ElreVia.Core.LanguageModel.AcceptVariableEventHandler CallbackVariable { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.TypeClass[] typeClasses { get; set; }

        string Name { get; set; }

        void SetFlag(PELTELOR.ElreVia.InputAssistant.CategoryFlags sectionLocal, bool arg1);
    }
}
