// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IFrame11 : IFrame10
    {
        Rectangle GetFloatingRectangle(IView view, bool arg1);
    }
}
