// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    public class GraphicsHelper
    {
        public static Icon IconFromBitmap(Bitmap bmp)
        {
            throw new NotImplementedException();
        }

        public static bool IsWellformedIcon(Stream stream)
        {
            throw new NotImplementedException();
        }

        public static Icon ScaleIcon(Icon icon, int arg1)
        {
            throw new NotImplementedException();
        }
        public static void DrawRoundRectangle(Graphics g, Pen eXECUTIONORDER_FOREGROUND_PEN, Rectangle r, int arg3)
        {
            throw new NotImplementedException();
        }

        public static void FillRoundRectangle(Graphics g, Brush eXECUTIONORDER_BACKGROUND_BRUSH, Rectangle r, int arg3)
        {
            throw new NotImplementedException();
        }
    }
}
