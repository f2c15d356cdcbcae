using System.ComponentModel;
using System.Drawing;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    /// <summary>
    /// The picture is exposed twice, as raw bytes and as a System.Drawing bitmap.
    /// </summary>
    public interface IPictureDiagramItemProxy : IDiagramItemProxy, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        byte[] Image { get; set; }

        /// <summary>
        /// Gets or sets the bitmap image.
        /// </summary>
        /// <value>
        /// The bitmap image.
        /// </value>
        Bitmap BitmapImage { get; set; }
    }
}
