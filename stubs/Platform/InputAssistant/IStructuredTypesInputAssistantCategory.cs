// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IStructuredTypesInputAssistantCategory : PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory
    {
        PELTELOR.ElreVia.Core.LanguageModel.Operator[] POUTypes { get; set; }

        object Name { get; set; }

        void SetFlag(PELTELOR.ElreVia.InputAssistant.CategoryFlags bracketAfterSelect, bool arg1);
    }
}
