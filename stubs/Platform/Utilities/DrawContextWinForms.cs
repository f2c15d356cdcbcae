// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class DrawContextWinForms
    {
        public DrawContextWinForms(System.Drawing.Graphics g)
        {
        }
    }
}
