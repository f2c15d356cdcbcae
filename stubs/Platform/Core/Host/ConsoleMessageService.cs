// Stand-in for the platform's message service: messages and questions go to the console; a
// question takes its default answer.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.Host
{
    public class ConsoleMessageService : IMessageServiceWithKeys
    {
        static void Write(string stKind, object message)
        {
            Console.WriteLine("{0}: {1}", stKind, message);
        }

        public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, object[] messageArguments)
        {
            Write("Prompt", stMessage);
            return nInitialSelection;
        }

        public PromptResult PromptWithDetails(string stMessage, object choice, object defaultResult, object stStoreResultText, out object stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, object[] messageArguments)
        {
            stStoredResultKey = default;
            Write("Prompt", stMessage);
            return (PromptResult)defaultResult;
        }

        public PromptResult PromptWithDetails(string stMessage, object choice, object defaultResult, object detailsClickHandler, out object detailsClickArgs, object stMessageKey, object messageArguments)
        {
            detailsClickArgs = default;
            Write("Prompt", stMessage);
            return (PromptResult)defaultResult;
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, object[] messageArguments)
        {
            Write("Information", stMessage);
        }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, object[] messageArguments)
        {
            Write("Warning", stMessage);
        }

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, object[] messageArguments)
        {
            Write("Error", stMessage);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            Write("Prompt", stMessage);
            return defaultResult;
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            Write("Information", stMessage);
        }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            Write("Warning", stMessage);
        }

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            Write("Error", stMessage);
        }

        public void InformationWithDetails(string sDialogText, EventHandler arg1, EventArgs args, string arg3, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText)
        {
            Write("Information", sDialogText);
        }

        public void WarningWithDetails(string sDialogText, EventHandler arg1, EventArgs args, string arg3, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText)
        {
            Write("Warning", sDialogText);
        }

        public void ErrorWithDetails(string sDialogText, EventHandler arg1, EventArgs args, string arg3, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText)
        {
            Write("Error", sDialogText);
        }

        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, object[] messageArguments)
        {
            Write("Prompt", stMessage);
            return nInitialSelection;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, object[] messageArguments)
        {
            // No one answers at the console: each item stays unselected.
            selection = items == null ? null : new bool[items.Length];
            Write("Prompt", stMessage);
            return defaultResult;
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, object[] messageArguments)
        {
            Write("Prompt", stMessage);
            return defaultResult;
        }

        public void Information(object twoProjectsAreEqual, string arg1, ICompareProject leftProject, ICompareProject rightProject)
        {
            Write("Information", twoProjectsAreEqual);
        }

        public void Information(string sDialogText, string arg1, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText)
        {
            Write("Information", sDialogText);
        }

        public void Warning(string sDialogText, string arg1, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText)
        {
            Write("Warning", sDialogText);
        }

        public void Error(string sDialogText, string arg1, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText)
        {
            Write("Error", sDialogText);
        }

        public void Warning(string text, string arg1, ITemporaryLoginCredentialsContext context, IOnlineManager13 onlineManager)
        {
            Write("Warning", text);
        }

        public void ResetStoredResult(string stStoredResultKey)
        {
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            Write("Prompt", stMessage);
            return defaultResult;
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            Write("Prompt", stMessage);
            return defaultResult;
        }

        public void Information(string stMessage)
        {
            Write("Information", stMessage);
        }

        public void Warning(string stMessage)
        {
            Write("Warning", stMessage);
        }

        public void Error(string stMessage)
        {
            Write("Error", stMessage);
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            selection = null;
            Write("Prompt", stMessage);
            return defaultResult;
        }

        public void Error(string msg, string stError)
        {
            Write("Error", msg);
        }

        public PromptResult Prompt(string question, PromptChoice yesNo, PromptResult no, string arg3)
        {
            Write("Prompt", question);
            return no;
        }

        public void Information(string strMessage, string arg1)
        {
            Write("Information", strMessage);
        }

        public void Warning(string errorStationNameEmpty, string arg1)
        {
            Write("Warning", errorStationNameEmpty);
        }

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            Write("Information", stMessage);
        }

        public void Error(string errorServiceUnknown, string arg1, object[] arg2)
        {
            Write("Error", errorServiceUnknown);
        }

        public void Warning(string message, string arg1, object[] arg2)
        {
            Write("Warning", message);
        }
        public void Error(string message, string stMessageKey, object e)
        {
            Write("Error", message);
        }

        public PromptResult Prompt(string message, PromptChoice choice, PromptResult defaultResult, string stMessageKey, object id)
        {
            Write("Prompt", message);
            return defaultResult;
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, object[] messageArguments)
        {
            Write("Prompt", stMessage);
            return defaultResult;
        }

        public void Warning(string stMessage, string stMessageKey, object argument)
        {
            Write("Warning", stMessage);
        }

        public int MultipleChoicePrompt(object message, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey)
        {
            Write("Prompt", message);
            return nInitialSelection;
        }
    }
}
