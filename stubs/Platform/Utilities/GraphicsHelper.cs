// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class GraphicsHelper
    {
        public static System.Drawing.Icon IconFromBitmap(System.Drawing.Bitmap bmp)
        {
            throw new System.NotImplementedException();
        }

        public static bool IsWellformedIcon(System.IO.Stream stream)
        {
            throw new System.NotImplementedException();
        }

        public static System.Drawing.Icon ScaleIcon(System.Drawing.Icon icon, int arg1)
        {
            throw new System.NotImplementedException();
        }
        public static void DrawRoundRectangle(System.Drawing.Graphics g, System.Drawing.Pen eXECUTIONORDER_FOREGROUND_PEN, System.Drawing.Rectangle r, int arg3)
        {
            throw new System.NotImplementedException();
        }

        public static void FillRoundRectangle(System.Drawing.Graphics g, System.Drawing.Brush eXECUTIONORDER_BACKGROUND_BRUSH, System.Drawing.Rectangle r, int arg3)
        {
            throw new System.NotImplementedException();
        }
    }
}
