// Stand-in for the platform (declared from what its callers and implementers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IMessageService4 : IMessageService3
    {
        /// <summary>The index of the option chosen (-1 when cancelled).</summary>
        int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments);
    }
}
