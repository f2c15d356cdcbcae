// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualPaintCommands
{
    public interface IVisualPaintCommand
    {
        void Execute(System.Drawing.Graphics g, object rend);
    }
}
