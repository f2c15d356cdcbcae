// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantCategory
    {
        string Name { get; set; }

        bool EnableStructuredView { get; }

        PELTELOR.ElreVia.InputAssistant.IInputAssistantItem[] GetItems(bool cacheOnly, int projectHandle, System.Guid empty);
    }
}
