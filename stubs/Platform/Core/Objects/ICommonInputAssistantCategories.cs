// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICommonInputAssistantCategories
    {
        PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] GetExpressionCategoriesWithContext(int projectHandle, System.Guid objectGuid);
    }
}
