// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Utilities
{
    public class DrawContextWinForms
    {
        public DrawContextWinForms(Graphics g)
        {
        }
    }
}
