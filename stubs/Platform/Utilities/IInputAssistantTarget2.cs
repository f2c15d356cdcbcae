// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IInputAssistantTarget2 : PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget
    {
        System.Guid InputAssistantGuid { get; }
    }
}
