// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IIntelliSenseBuilder
    {
        PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] Categories { get; set; }

        PELTELOR.ElreVia.InputAssistant.IInputAssistantItem[] GetItems(string stAccessPath, int nProjectHandle, System.Guid gdObject);
    }
}
