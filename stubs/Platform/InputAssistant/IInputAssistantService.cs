// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantService
    {
        string Invoke(PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] arCategories, PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter noFormatter, PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter noFormatter2, PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter noFormatter3, PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter noFormatter4, PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter noFormatter5, int nProjectHandle, System.Guid gdObject, object owner);
    }
}
