// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IGfxCell
    {
        void Focus();

        bool Contains(IGfxCell cell, bool recursive);

        IGfxCell GetChildAt(Point point);

        bool Visible { get; }

        bool Enabled { get; }

        string Text { get; }

        Rectangle Bounds { get; }

        IGfxCell Parent { get; }

        IEnumerable<IGfxCell> Cells { get; }
    }
}
