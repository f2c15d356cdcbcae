// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface IMessageService3 : IMessageService2
    {

        PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, object[] messageArguments);

        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, object[] messageArguments);

        void Information(object twoProjectsAreEqual, string arg1, ICompareProject leftProject, ICompareProject rightProject);

        void Information(string sDialogText, string arg1, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);

        void Warning(string sDialogText, string arg1, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);

        void Error(string sDialogText, string arg1, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);
        void Warning(string text, string arg1, ITemporaryLoginCredentialsContext context, IOnlineManager13 onlineManager);
    }
}
