// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class ElementImageCreator
    {
        public static System.Drawing.Image LoadOrCreatePreviewImage(int iPreferedImageSize, PELTELOR.ElreVia.VisualStyles.IVisualizationStyle style, out System.Collections.Generic.List<string> list)
        {
            throw new System.NotImplementedException();
        }
    }
}
