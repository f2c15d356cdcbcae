// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IEditorFrame
    {
        void DisplayContextMenu(Guid category, object commandGuids, object contextMenuCallback, IVisualEditor3 editor, Point point);
    }
}
