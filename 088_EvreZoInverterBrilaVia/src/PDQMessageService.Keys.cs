using PELTELOR.ElreVia.Core;

namespace EvreZo.Inverter.BrilaVia
{
    /// <summary>
    /// The message service's overloads with a message key (and its arguments): the log shows the
    /// message as the overloads without a key do.
    /// </summary>
    partial class PDQMessageService
    {
        public void Error(string stMessage, string stMessageKey)
        {
            Error(stMessage);
        }

        public void Error(string stMessage, string stMessageKey, object[] messageArguments)
        {
            Error(stMessage);
        }

        public void Information(string stMessage, string stMessageKey)
        {
            Information(stMessage);
        }

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            Information(stMessage);
        }

        public void Warning(string stMessage, string stMessageKey)
        {
            Warning(stMessage);
        }

        public void Warning(string stMessage, string stMessageKey, object[] messageArguments)
        {
            Warning(stMessage);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey)
        {
            return Prompt(stMessage, choice, defaultResult);
        }
    }
}
