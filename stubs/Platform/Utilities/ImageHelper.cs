// Stand-in for the platform (declared from what its callers use): icons of visual elements made
// from bitmaps and images.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    public class ImageHelper
    {
        /// <summary>
        /// Icons of an element from the image pools of its project: the stand-in's projects hold no
        /// image pool, so the image is not found ({ null }); the element's name is its object's.
        /// </summary>
        public static Icon[] ReadSquareElementIconsFromRectangle(int proj, object objectGuid, string imageId, out bool large, out Color transparent, out string elementName, out Icon[] smallIcons)
        {
            large = false;
            transparent = Color.Transparent;
            smallIcons = null;
            PELTELOR.ElreVia.Core.Objects.IMetaObjectStub stub = objectGuid is Guid && PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.ExistsObject(proj, (Guid)objectGuid)
                ? PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(proj, (Guid)objectGuid) : null;
            elementName = stub != null ? stub.Name : imageId;
            return new Icon[] { null };
        }

        /// <summary>The icon drawn at size x size pixels.</summary>
        public static Icon StretchIcon(Icon icon, int nSize, Color transparent)
        {
            using (Bitmap source = icon.ToBitmap())
            using (Bitmap bmp = new Bitmap(source, nSize, nSize))
                return IconFromBitmap(bmp);
        }

        /// <summary>An icon of the bitmap (a 32 bit icon of one image).</summary>
        public static Icon IconFromBitmap(Bitmap bmp)
        {
            int nWidth = bmp.Width, nHeight = bmp.Height;
            int nMaskStride = ((nWidth + 31) / 32) * 4;
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(ms))
            {
                int nImageSize = 40 + nWidth * nHeight * 4 + nMaskStride * nHeight;
                w.Write((short)0); w.Write((short)1); w.Write((short)1);
                w.Write((byte)(nWidth >= 256 ? 0 : nWidth)); w.Write((byte)(nHeight >= 256 ? 0 : nHeight));
                w.Write((byte)0); w.Write((byte)0); w.Write((short)1); w.Write((short)32);
                w.Write(nImageSize); w.Write(22);
                w.Write(40); w.Write(nWidth); w.Write(nHeight * 2); w.Write((short)1); w.Write((short)32);
                w.Write(0); w.Write(nWidth * nHeight * 4 + nMaskStride * nHeight); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
                for (int y = nHeight - 1; y >= 0; y--)
                {
                    for (int x = 0; x < nWidth; x++)
                        w.Write(bmp.GetPixel(x, y).ToArgb());
                }
                w.Write(new byte[nMaskStride * nHeight]);
                w.Flush();
                ms.Position = 0;
                return new Icon(ms);
            }
        }

        /// <summary>The iPos-th square (side: the image's height) of a strip of element images, drawn at the size.</summary>
        public static Image ReadSquareElementIconsFromImage(Image image, int iPreferedImageSize, int iPos)
        {
            int nSide = image.Height;
            Bitmap result = new Bitmap(iPreferedImageSize, iPreferedImageSize, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(result))
                g.DrawImage(image, new Rectangle(0, 0, iPreferedImageSize, iPreferedImageSize), new Rectangle(iPos * nSide, 0, nSide, nSide), GraphicsUnit.Pixel);
            return result;
        }
    }
}
