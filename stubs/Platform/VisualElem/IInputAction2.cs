// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputAction2 : IInputAction
    {
        void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem);
    }
}
