// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
    public interface IVisualPaintCommandFactoryEx2 : IVisualPaintCommandFactoryEx
    {
        IVisualPaintCommand CreateDrawBitmap(string strInvalidElement, Rectangle rect, uint nTransparent, int arg3, byte[] bHSF, byte[] bVSF);
    }
}
