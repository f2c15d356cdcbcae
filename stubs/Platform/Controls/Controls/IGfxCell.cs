// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IGfxCell
    {
        void Focus();

        bool Contains(PELTELOR.ElreVia.Controls.Controls.IGfxCell cell, bool recursive);

        PELTELOR.ElreVia.Controls.Controls.IGfxCell GetChildAt(System.Drawing.Point point);

        bool Visible { get; }

        bool Enabled { get; }

        string Text { get; }

        System.Drawing.Rectangle Bounds { get; }

        PELTELOR.ElreVia.Controls.Controls.IGfxCell Parent { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Controls.Controls.IGfxCell> Cells { get; }
    }
}
