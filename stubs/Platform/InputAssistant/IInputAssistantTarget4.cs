// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantTarget4 : PELTELOR.ElreVia.Controls.IInputAssistantTarget3
    {
        void InputAssistantCompleted(string itemID, string formatterstring, PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory2 arg2, PELTELOR.ElreVia.InputAssistant.IInputAssistantItem item);
    }
}
