// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInstanceCallsInputAssistantCategory : IInputAssistantCategory
    {
        AcceptSubSignatureEventHandler CallbackSubSignature { get; set; }

        void SetFlag(CategoryFlags generateTopLevel, bool arg1);
    }
}
