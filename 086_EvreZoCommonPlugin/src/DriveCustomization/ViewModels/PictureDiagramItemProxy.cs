/*
 * Picture node view model that keeps its image as a Bitmap, exposes it as a byte array for
 * storage, and starts 200 wide. Setting BitmapImage notifies both BitmapImage and Image, while
 * setting Image decodes the bytes into a new Bitmap and raises no notification. Dispose releases
 * the bitmap before the base disposal.
 */
using System.Drawing;
using EvreZo.Common.Plugin.DriveCustomization.Models;
using System.ComponentModel;
using System.IO;

namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
    public class PictureDiagramItemProxy : DiagramItemBaseProxy, IPictureDiagramItemProxy
    {
        private Bitmap bitmapImage;
        public Bitmap BitmapImage
        {
            get { return bitmapImage; }
            set
            {
                bitmapImage = value;
                OnPropertyChanged("BitmapImage");
                OnPropertyChanged("Image");
            }
        }

        /// <summary>
        /// Each read re-encodes the bitmap through its type converter into a new array; a missing
        /// bitmap or a failed conversion yields null.
        /// </summary>
        public byte[] Image
        {
            get
            {
                try
                {
                    if (bitmapImage != null)
                    {
                        var typeConverter = TypeDescriptor.GetConverter(bitmapImage.GetType());
                        return (byte[])typeConverter.ConvertTo(bitmapImage, typeof(byte[]));
                    }
                    return null;
                }
                catch
                {
                    return null;
                }



            }
            set
            {

                try
                {
                    // If the bytes cannot be decoded, the exception is swallowed and the previous
                    // bitmap stays; null clears it. The stream is left open because GDI+ needs it
                    // while the bitmap is in use.
                    if (value != null)
                        bitmapImage = new Bitmap(new MemoryStream(value));
                    else
                        bitmapImage = null;
                }
                catch
                {

                }


            }
        }
        public PictureDiagramItemProxy()
            : base()
        {
            Width = 200;
        }
        /// <summary>
        /// Frees the bitmap's GDI+ resources, then lets the base dispose.
        /// </summary>
        public void Dispose()
        {
            if (bitmapImage != null)
            {
                bitmapImage.Dispose();
            }
            base.Dispose();
        }

        double IDiagramItemProxy.Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }
        double IDiagramItemProxy.Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }
        double IDiagramItemProxy.RotationAngle
        {
            get { return base.RotationAngle; }
            set { base.RotationAngle = value; }
        }
        System.Windows.Point IDiagramItemProxy.Position
        {
            get { return base.Position; }
            set { base.Position = value; }
        }
        bool IDiagramItemProxy.IsSelected
        {
            get { return base.IsSelected; }
            set { base.IsSelected = value; }
        }
    }
}
