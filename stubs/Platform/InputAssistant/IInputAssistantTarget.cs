// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantTarget
    {
        PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter FunctionArgumentsFormatter { get; }

        PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter MethodArgumentsFormatter { get; }

        PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter ProgramArgumentsFormatter { get; }

        PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter ActionArgumentsFormatter { get; }

        PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter { get; }

        bool IsEnabled { get; }

        PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] GetInputAssistantCategories();

        void InputAssistantCompleted(string arg0);
    }
}
