// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantItem4 : IInputAssistantItem3
    {

        string Namespace { get; }
    }
}
