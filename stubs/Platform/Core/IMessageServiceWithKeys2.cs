// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IMessageServiceWithKeys2 : IMessageServiceWithKeys
    {
        PromptResult PromptWithCustomControls(string stPromptModifyAllChilds, ICustomControlProvider provider, PromptChoice yesNo, PromptResult yes, object arg4, object arg5, string arg6);
    }
}
