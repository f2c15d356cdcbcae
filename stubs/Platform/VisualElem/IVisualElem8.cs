// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem8 : PELTELOR.ElreVia.VisualElem.IVisualElem7
    {
        PELTELOR.ElreVia.Core.Objects.IInputEvent[] InputEvents { get; }

        string InstanceName { get; }

        PELTELOR.ElreVia.VisualElem.IVisualElemList GetSubElements();

        PELTELOR.ElreVia.VisualElem.IVisualElemMember GetVisualElemMember(string typeName, bool arg1, object bStaticElemChange);

        PELTELOR.ElreVia.VisualElem.IVisualElemMember GetVisualElemMember(string stPath);

        void SetTargetConstraints(PELTELOR.ElreVia.VisualElem.IVisualElemTargetConstraint[] targetConstraints);

        bool SupportsText();

        void HandleKeyboardEvent(bool bDown, System.Windows.Forms.Keys key, System.Windows.Forms.Keys modifiers, int iLastMouseX, int iLastMouseY);

        PELTELOR.ElreVia.Core.Objects.IUndoableAction[] HandleMouse(System.Windows.Forms.Control control, object mtType, int x, int y, ref bool bProcessed);
    }
}
