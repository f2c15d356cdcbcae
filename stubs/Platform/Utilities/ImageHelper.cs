// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class ImageHelper
    {
        public static System.Drawing.Icon[] ReadSquareElementIconsFromRectangle(int proj, object objectGuid, string imageId, out bool large, out System.Drawing.Color transparent, out string elementName, out System.Drawing.Icon[] smallIcons)
        {
            throw new System.NotImplementedException();
        }

        public static System.Drawing.Icon StretchIcon(System.Drawing.Icon arg0, int arg1, System.Drawing.Color transparent)
        {
            throw new System.NotImplementedException();
        }

        public static System.Drawing.Icon IconFromBitmap(System.Drawing.Bitmap bmp)
        {
            throw new System.NotImplementedException();
        }
        public static System.Drawing.Image ReadSquareElementIconsFromImage(System.Drawing.Image image, int iPreferedImageSize, int iPos)
        {
            throw new System.NotImplementedException();
        }
    }
}
