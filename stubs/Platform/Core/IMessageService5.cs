// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IMessageService5 : PELTELOR.ElreVia.Core.IMessageService4
    {
        int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, object[] messageArguments);

        PELTELOR.ElreVia.Core.PromptResult PromptWithDetails(string stMessage, object choice, object defaultResult, object stStoreResultText, out object stStoredResultKey, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, object[] messageArguments);

        PELTELOR.ElreVia.Core.PromptResult PromptWithDetails(string stMessage, object choice, object defaultResult, object detailsClickHandler, out object detailsClickArgs, object stMessageKey, object messageArguments);

        void InformationWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, object[] messageArguments);

        void WarningWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, object[] messageArguments);

        void ErrorWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, object[] messageArguments);

        PELTELOR.ElreVia.Core.PromptResult PromptWithDetails(string stMessage, PELTELOR.ElreVia.Core.PromptChoice choice, PELTELOR.ElreVia.Core.PromptResult defaultResult, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs);

        void InformationWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs);

        void WarningWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs);

        void ErrorWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs);

        void InformationWithDetails(string sDialogText, System.EventHandler arg1, System.EventArgs args, string arg3, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);

        void WarningWithDetails(string sDialogText, System.EventHandler arg1, System.EventArgs args, string arg3, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);

        void ErrorWithDetails(string sDialogText, System.EventHandler arg1, System.EventArgs args, string arg3, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);
    }
}
