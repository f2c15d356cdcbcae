// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInstanceCallsInputAssistantCategory : PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory
    {
        PELTELOR.ElreVia.Core.AcceptSubSignatureEventHandler CallbackSubSignature { get; set; }

        string Name { get; set; }

        void SetFlag(PELTELOR.ElreVia.InputAssistant.CategoryFlags generateTopLevel, bool arg1);
    }
}
