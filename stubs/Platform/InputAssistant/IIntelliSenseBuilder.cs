// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IIntelliSenseBuilder
    {
        IInputAssistantCategory[] Categories { get; set; }

        IInputAssistantItem[] GetItems(string stAccessPath, int nProjectHandle, Guid gdObject);
    }
}
