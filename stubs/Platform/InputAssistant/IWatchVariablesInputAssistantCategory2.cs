// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IWatchVariablesInputAssistantCategory2 : IWatchVariablesInputAssistantCategory, IInputAssistantCategory2
    {
        Guid ApplicationGuid { get; set; }
    }
}
