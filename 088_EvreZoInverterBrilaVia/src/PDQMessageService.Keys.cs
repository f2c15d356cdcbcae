using PELTELOR.ElreVia.Core;

namespace EvreZo.Inverter.BrilaVia
{
    /// <summary>
    /// The message service's overloads with a message key (and its arguments): the log shows the
    /// message, and prompts are answered, as by the overloads without a key.
    /// </summary>
    partial class PDQMessageService
    {
        public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            Error(stMessage);
        }

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            Information(stMessage);
        }

        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            Warning(stMessage);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }
    }
}
