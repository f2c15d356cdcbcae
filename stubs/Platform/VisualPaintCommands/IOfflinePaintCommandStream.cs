// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualPaintCommands
{
    public interface IOfflinePaintCommandStream
    {
        void Execute(System.Drawing.Graphics g, PELTELOR.ElreVia.VisualEditor.IVisualEditorRenderer rend);
    }
}
