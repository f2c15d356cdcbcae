// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantTarget
    {
        IInputAssistantArgumentsFormatter FunctionArgumentsFormatter { get; }

        IInputAssistantArgumentsFormatter MethodArgumentsFormatter { get; }

        IInputAssistantArgumentsFormatter ProgramArgumentsFormatter { get; }

        IInputAssistantArgumentsFormatter ActionArgumentsFormatter { get; }

        IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter { get; }

        bool IsEnabled { get; }

        IInputAssistantCategory[] GetInputAssistantCategories();

        void InputAssistantCompleted(string arg0);
    }
}
