// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IEditorFrame
    {
        void DisplayContextMenu(Guid empty, object arg1, object arg2, IVisualEditor3 arg3, Point arg4);
    }
}
