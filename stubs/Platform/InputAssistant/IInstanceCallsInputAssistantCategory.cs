// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInstanceCallsInputAssistantCategory : IInputAssistantCategory2
    {
        AcceptSubSignatureEventHandler CallbackSubSignature { set; }

        void SetFlag(CategoryFlags generateTopLevel, bool arg1);
    }
}
