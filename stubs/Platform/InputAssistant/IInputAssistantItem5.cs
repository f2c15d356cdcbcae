// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantItem5 : IInputAssistantItem4
    {

        string GVLPrefix { get; }

        bool GetFlag(ItemFlags itemFlag);
    }
}
