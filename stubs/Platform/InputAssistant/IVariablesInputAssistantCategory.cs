// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IVariablesInputAssistantCategory : IInputAssistantCategory
    {
        AcceptVariableEventHandler CallbackVariable { get; set; }

        TypeClass[] typeClasses { get; set; }

        void SetFlag(CategoryFlags sectionLocal, bool arg1);
    }
}
