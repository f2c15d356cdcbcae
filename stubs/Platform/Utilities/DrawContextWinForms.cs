// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Utilities
{
    public class DrawContextWinForms : IDrawContext
    {
        public DrawContextWinForms(Graphics g)
        {
            Graphics = g;
        }

        public Graphics Graphics { get; private set; }

        public void Dispose()
        {
            Graphics = null;
        }
    }
}
