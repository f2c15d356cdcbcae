// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IWatchVariablesInputAssistantCategory2 : PELTELOR.ElreVia.InputAssistant.IWatchVariablesInputAssistantCategory, PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory
    {
        System.Guid ApplicationGuid { get; set; }
    }
}
