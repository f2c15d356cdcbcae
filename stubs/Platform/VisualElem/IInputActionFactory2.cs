// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputActionFactory2 : PELTELOR.ElreVia.VisualElem.IInputActionFactory
    {
        System.Drawing.Icon SmallIcon { get; }

        string Name { get; }

        bool IsAvailable(PELTELOR.ElreVia.VisualElem.IVisualElem elem, PELTELOR.ElreVia.VisualElem.InputActionCondition condition, string stEvent);

        System.Type GetActionType();

        PELTELOR.ElreVia.VisualElem.IInputAction CreateInputAction();

        System.Windows.Forms.Control CreateControl();
    }
}
