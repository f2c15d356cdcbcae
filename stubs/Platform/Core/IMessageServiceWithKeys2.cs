// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IMessageServiceWithKeys2 : PELTELOR.ElreVia.Core.IMessageServiceWithKeys
    {
        PELTELOR.ElreVia.Core.PromptResult PromptWithCustomControls(string stPromptModifyAllChilds, PELTELOR.ElreVia.Core.ICustomControlProvider provider, PELTELOR.ElreVia.Core.PromptChoice yesNo, PELTELOR.ElreVia.Core.PromptResult yes, object arg4, object arg5, string arg6);
    }
}
