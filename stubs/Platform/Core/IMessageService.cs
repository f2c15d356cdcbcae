// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IMessageService
    {
        PELTELOR.ElreVia.Core.PromptResult Prompt(string stMessage, PELTELOR.ElreVia.Core.PromptChoice choice, PELTELOR.ElreVia.Core.PromptResult defaultResult);

        void Information(string stMessage);

        void Warning(string stMessage);

        void Error(string stMessage);

        PELTELOR.ElreVia.Core.PromptResult Prompt(string stMessage, object[] items, PELTELOR.ElreVia.Core.PromptChoice choice, PELTELOR.ElreVia.Core.PromptResult defaultResult, out bool[] selection);
        void Error(string msg, string stError);

        PELTELOR.ElreVia.Core.PromptResult Prompt(string question, PELTELOR.ElreVia.Core.PromptChoice yesNo, PELTELOR.ElreVia.Core.PromptResult no, string arg3);

        void Information(string strMessage, string arg1);

        void Warning(string errorStationNameEmpty, string arg1);

        void Information(string stMessage, string stMessageKey, params object[] messageArguments);

        void Error(string errorServiceUnknown, string arg1, object[] arg2);
        void Warning(string message, string arg1, object[] arg2);
    }
}
