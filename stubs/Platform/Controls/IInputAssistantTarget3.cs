// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Controls
{
    public interface IInputAssistantTarget3 : IInputAssistantTarget2
    {
        bool IsDeclarationEditor();

        void InputAssistantCompleted(string itemID, string formatterstring, IInputAssistantCategory2 category);
    }
}
