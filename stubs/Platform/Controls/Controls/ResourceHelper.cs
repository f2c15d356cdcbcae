// Stand-in for the platform's controls: pictures from the manifest resources of a type's assembly.
using System;
using System.Drawing;
using System.IO;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ResourceHelper
    {
        /// <summary>Throws when the assembly holds no resource of that name.</summary>
        public static Image LoadBitmap(Type type, string stResourceName)
        {
            Stream stream = type.Assembly.GetManifestResourceStream(stResourceName);
            if (stream == null)
                throw new ArgumentException(string.Format("No resource '{0}' in {1}.", stResourceName, type.Assembly.GetName().Name));
            using (stream)
                return new Bitmap(stream);
        }

        /// <summary>The color of the pixel at the point is made transparent.</summary>
        public static Image LoadBitmap(Type type, string stResourceName, Point transparentPixel)
        {
            Bitmap bitmap = (Bitmap)LoadBitmap(type, stResourceName);
            bitmap.MakeTransparent(bitmap.GetPixel(transparentPixel.X, transparentPixel.Y));
            return bitmap;
        }
    }
}
