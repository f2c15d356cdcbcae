// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantService
    {
        string Invoke(IInputAssistantCategory[] arCategories, IInputAssistantArgumentsFormatter noFormatter, IInputAssistantArgumentsFormatter noFormatter2, IInputAssistantArgumentsFormatter noFormatter3, IInputAssistantArgumentsFormatter noFormatter4, IInputAssistantArgumentsFormatter noFormatter5, int nProjectHandle, Guid gdObject, object owner);
    }
}
