// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class InputAssistantCategoryBase
    {
        public InputAssistantCategoryBase(object arg0)
        {
        }
        public PELTELOR.ElreVia.Core.LanguageModel.ISignature SignCurrent { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.TypeClass[] typeClasses { get; set; }

        public object AssistantScope { get; set; }

        public object callbackSubSignature { get; set; }

        public object callbackVariable { get; set; }

        public object callbackSignature { get; set; }

        public object typesToExclude { get; set; }

        public void SetProvider(PELTELOR.ElreVia.InputAssistant.IAdditionalInputAssistantItemsProvider provider)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.InputAssistant.IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, System.Guid objectGuid)
        {
            throw new System.NotImplementedException();
        }

        public bool IsEmpty(int nProjectHandle, System.Guid objectGuid)
        {
            throw new System.NotImplementedException();
        }

        public void ClearItems()
        {
            throw new System.NotImplementedException();
        }

        public void SetFlag(PELTELOR.ElreVia.Core.LanguageModel.SelectorFlags signaturesSelectable, bool bSetTrue)
        {
            throw new System.NotImplementedException();
        }
    }
}
