// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantItemProvider
    {
        System.Collections.Generic.IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid);
    }
}
