// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IMessageService3 : PELTELOR.ElreVia.Core.IMessageService2
    {
        void Error(string message, string arg1);

        PELTELOR.ElreVia.Core.PromptResult Prompt(string stMessage, object choice, object defaultResult, object stStoreResultText, out object stStoredResultKey, string stMessageKey, object[] messageArguments);

        PELTELOR.ElreVia.Core.PromptResult Prompt(string stMessage, PELTELOR.ElreVia.Core.PromptChoice choice, PELTELOR.ElreVia.Core.PromptResult defaultResult, string stMessageKey, object[] messageArguments);

        void Information(string stMessage, string stMessageKey, object[] messageArguments);

        void Warning(string stMessage, string stMessageKey, object[] messageArguments);

        void Error(string stMessage, string stMessageKey, object[] messageArguments);

        void Information(object twoProjectsAreEqual, string arg1, PELTELOR.ElreVia.Core.ICompareProject leftProject, PELTELOR.ElreVia.Core.ICompareProject rightProject);

        void Information(string sDialogText, string arg1, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);

        void Warning(string sDialogText, string arg1, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);

        void Error(string sDialogText, string arg1, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);
        void Warning(string text, string arg1, PELTELOR.ElreVia.Core.ITemporaryLoginCredentialsContext context, PELTELOR.ElreVia.Core.Online.IOnlineManager13 onlineManager);
    }
}
