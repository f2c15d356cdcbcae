// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantArgumentsFormatter
    {
        string FormatString(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature);
    }
}
