// Stand-in for the platform's message service: messages and questions go to the console; a
// question takes its default answer.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.Host
{
    public class ConsoleMessageService : IMessageServiceWithKeys2
    {
        static void Write(string stKind, object message)
        {
            Console.WriteLine("{0}: {1}", stKind, message);
        }

        public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            Information(stMessage);
        }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            Warning(stMessage);
        }

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            Error(stMessage);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            Information(stMessage);
        }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            Warning(stMessage);
        }

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            Error(stMessage);
        }

        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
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

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            selection = null;
            Write("Prompt", stMessage);
            return defaultResult;
        }

        public void ResetStoredResult(string stStoredResultKey)
        {
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            return Prompt(stMessage, choice, defaultResult);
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

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            Information(stMessage);
        }

        public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            Error(stMessage);
        }

        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            Warning(stMessage);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider provider, PromptChoice choice, PromptResult defaultResult, object arg4, object arg5, string arg6)
        {
            return Prompt(stMessage, choice, defaultResult);
        }
    }
}
