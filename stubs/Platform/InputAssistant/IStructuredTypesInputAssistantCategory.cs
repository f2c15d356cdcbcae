// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IStructuredTypesInputAssistantCategory : IInputAssistantCategory
    {
        Operator[] POUTypes { get; set; }

        void SetFlag(CategoryFlags bracketAfterSelect, bool arg1);
    }
}
