// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public interface IInputAssistantTarget3 : PELTELOR.ElreVia.Utilities.IInputAssistantTarget2
    {
        bool IsDeclarationEditor();

        void InputAssistantCompleted(string itemID, string formatterstring, PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory2 arg2);
    }
}
