// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputActionFactory2 : IInputActionFactory
    {

        bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent);

        Type GetActionType();
    }
}
