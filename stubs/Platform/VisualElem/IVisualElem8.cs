// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem8 : IVisualElem7
    {
        IInputEvent[] InputEvents { get; }

        IVisualElemList GetSubElements();

        IVisualElemMember GetVisualElemMember(string typeName, bool arg1, object bStaticElemChange);

        void SetTargetConstraints(IVisualElemTargetConstraint[] targetConstraints);

        bool SupportsText();

        void HandleKeyboardEvent(bool bDown, Keys key, Keys modifiers, int iLastMouseX, int iLastMouseY);

        PELTELOR.ElreVia.Core.Objects.IUndoableAction[] HandleMouse(System.Windows.Forms.Control control, MessageType mtType, int x, int y, ref bool bProcessed);
    }
}
