// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IMessageService4 : PELTELOR.ElreVia.Core.IMessageService3
    {
        int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, object[] messageArguments);
    }
}
