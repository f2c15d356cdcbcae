// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.Core
{
    public class InputAssistantCategoryBase
    {
        public InputAssistantCategoryBase(object arg0)
        {
        }
        public ISignature SignCurrent { get; set; }

        public TypeClass[] typeClasses { get; set; }

        public object AssistantScope { get; set; }

        public object callbackSubSignature { get; set; }

        public object callbackVariable { get; set; }

        public object callbackSignature { get; set; }

        public object typesToExclude { get; set; }

        public void SetProvider(IAdditionalInputAssistantItemsProvider provider)
        {
            throw new NotImplementedException();
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            throw new NotImplementedException();
        }

        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            throw new NotImplementedException();
        }

        public void ClearItems()
        {
            throw new NotImplementedException();
        }

        public void SetFlag(SelectorFlags signaturesSelectable, bool bSetTrue)
        {
            throw new NotImplementedException();
        }
    }
}
