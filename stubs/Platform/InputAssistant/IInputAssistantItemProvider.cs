// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantItemProvider
    {
        object GetItems(int projectHandle, Guid objectGuid);
    }
}
