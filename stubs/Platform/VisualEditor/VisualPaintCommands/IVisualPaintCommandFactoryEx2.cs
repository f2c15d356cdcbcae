// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualEditor.VisualPaintCommands
{
    public interface IVisualPaintCommandFactoryEx2 : PELTELOR.ElreVia.VisualEditor.VisualPaintCommands.IVisualPaintCommandFactoryEx
    {
        PELTELOR.ElreVia.VisualEditor.VisualPaintCommands.IVisualPaintCommand CreateDrawBitmap(string strInvalidElement, System.Drawing.Rectangle rect, uint nTransparent, int arg3, byte[] bHSF, byte[] bVSF);
    }
}
