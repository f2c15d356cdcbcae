/*
 * Diagram item that carries a picture, kept as a System.Drawing.Bitmap and also exposed as a byte
 * array for storage or binding. The bitmap field is the single source of truth: BitmapImage sets
 * it directly, the Image setter decodes bytes into it, and the Image getter encodes it back on
 * every read. Dispose releases the bitmap before the base clean-up runs.
 */
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media;
using EvreZo.Common.Plugin.SoftParameters.Models;

namespace EvreZo.Common.Plugin.SoftParameters.ViewModels
{
    public class PictureDiagramItemProxy : DiagramItemBaseProxy, IPictureDiagramItemProxy
    {
        private System.Drawing.Bitmap bitmapImage;

        public System.Drawing.Bitmap BitmapImage
        {
            get { return this.bitmapImage; }
            set 
            {
                this.bitmapImage = value;
                // Image is derived from the same field, so both property names are announced
                // whenever the bitmap changes.
                this.OnPropertyChanged("BitmapImage");
                this.OnPropertyChanged("Image");
            }
        }

        public byte[] Image
        {
            get
            {
                // Each read encodes the bitmap again with the converter registered for the
                // bitmap's type; a missing bitmap or any conversion error yields null.
                try
                {
                    if (this.bitmapImage != null)
                    {
                        TypeConverter tc = TypeDescriptor.GetConverter(this.bitmapImage.GetType());
                        return (byte[])tc.ConvertTo(this.bitmapImage, typeof(byte[]));
                    }
                    else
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
                    // The new Bitmap is built before the field is assigned, so bytes that cannot
                    // be decoded leave the previous bitmap in place; this setter raises no change
                    // notification.
                    if (value != null)
                        this.bitmapImage = new System.Drawing.Bitmap(new MemoryStream(value));
                    else
                        this.bitmapImage = null;
                }
                catch
                {
                }
            }
        }
        public PictureDiagramItemProxy()
        {
            this.Width = 200d;
        }

        public void Dispose()
        {
            if (this.bitmapImage != null)
            {
                this.bitmapImage.Dispose();
            }

            base.Dispose();
        }

        #region IDiagramItemProxy Members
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

        Point IDiagramItemProxy.Position
        {
            get { return base.Position; }
            set { base.Position = value; }
        }

        bool IDiagramItemProxy.IsSelected
        {
            get { return base.IsSelected; }
            set { base.IsSelected = value; }
        }
        #endregion
    }
}
