// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Utilities
{
    public class ImageHelper
    {
        public static Icon[] ReadSquareElementIconsFromRectangle(int proj, object objectGuid, string imageId, out bool large, out Color transparent, out string elementName, out Icon[] smallIcons)
        {
            throw new NotImplementedException();
        }

        public static Icon StretchIcon(Icon arg0, int arg1, Color transparent)
        {
            throw new NotImplementedException();
        }

        public static Icon IconFromBitmap(Bitmap bmp)
        {
            throw new NotImplementedException();
        }
        public static Image ReadSquareElementIconsFromImage(Image image, int iPreferedImageSize, int iPos)
        {
            throw new NotImplementedException();
        }
    }
}
