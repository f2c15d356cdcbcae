// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
    public interface IOfflinePaintCommandStream
    {
        void Execute(Graphics g, IVisualEditorRenderer rend);
    }
}
