// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantArgumentsFormatter2 : PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter
    {
        void SetFlag(PELTELOR.ElreVia.Core.Components.FormatterFlags surroundWithNewLines, bool arg1);
    }
}
