// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantArgumentsFormatter2 : IInputAssistantArgumentsFormatter
    {
        void SetFlag(FormatterFlags surroundWithNewLines, bool arg1);
    }
}
