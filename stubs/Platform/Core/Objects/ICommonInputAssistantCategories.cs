// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICommonInputAssistantCategories
    {
        IInputAssistantCategory[] GetExpressionCategoriesWithContext(int projectHandle, Guid objectGuid);
    }
}
