// Stand-in for the platform's plot library: the pen of a plot (its color and dashing).
using System.Drawing;

namespace PELTELOR.ElreVia.Utilities
{
    public class PenConfig
    {
        public PenConfig(Color col, EDashing dashing)
        {
            Color = col;
            Dashing = dashing;
        }

        public Color Color { get; private set; }

        public EDashing Dashing { get; private set; }
    }
}
