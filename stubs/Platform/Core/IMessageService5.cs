// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IMessageService5 : IMessageService4
    {
        int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, object[] messageArguments);

        PromptResult PromptWithDetails(string stMessage, object choice, object defaultResult, object stStoreResultText, out object stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, object[] messageArguments);

        PromptResult PromptWithDetails(string stMessage, object choice, object defaultResult, object detailsClickHandler, out object detailsClickArgs, object stMessageKey, object messageArguments);

        void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, object[] messageArguments);

        void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, object[] messageArguments);

        void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, object[] messageArguments);

        PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs);

        void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs);

        void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs);

        void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs);

        void InformationWithDetails(string sDialogText, EventHandler arg1, EventArgs args, string arg3, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);

        void WarningWithDetails(string sDialogText, EventHandler arg1, EventArgs args, string arg3, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);

        void ErrorWithDetails(string sDialogText, EventHandler arg1, EventArgs args, string arg3, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);
    }
}
