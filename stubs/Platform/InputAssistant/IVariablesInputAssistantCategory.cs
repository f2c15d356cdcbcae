// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IVariablesInputAssistantCategory : IInputAssistantCategory2
    {
        AcceptVariableEventHandler CallbackVariable { set; }

        TypeClass[] typeClasses { set; }

        void SetFlag(CategoryFlags sectionLocal, bool arg1);
    }
}
