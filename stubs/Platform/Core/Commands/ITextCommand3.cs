// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ITextCommand3 : ITextCommand2
    {
        string[] CreateBatchArguments(string stText, bool bInvokedByContextMenu);
    }
}
