// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IMessageService
    {
        PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult);

        void Information(string stMessage);

        void Warning(string stMessage);

        void Error(string stMessage);

        PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection);
        void Error(string msg, string stError);

        PromptResult Prompt(string question, PromptChoice yesNo, PromptResult no, string arg3);

        void Information(string strMessage, string arg1);

        void Warning(string errorStationNameEmpty, string arg1);

        void Information(string stMessage, string stMessageKey, params object[] messageArguments);

        void Error(string errorServiceUnknown, string arg1, object[] arg2);
        void Warning(string message, string arg1, object[] arg2);
    }
}
