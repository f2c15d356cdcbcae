// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantTarget4 : IInputAssistantTarget3
    {
        void InputAssistantCompleted(string itemID, string formatterstring, IInputAssistantCategory2 arg2, IInputAssistantItem item);
    }
}
