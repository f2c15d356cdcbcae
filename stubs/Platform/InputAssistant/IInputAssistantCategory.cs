// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantCategory
    {
        string Name { get; set; }

        bool EnableStructuredView { get; }

        IInputAssistantItem[] GetItems(bool cacheOnly, int projectHandle, Guid objectGuid);
    }
}
