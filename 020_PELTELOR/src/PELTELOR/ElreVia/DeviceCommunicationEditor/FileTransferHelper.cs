/*
 * Looks up a named icon from the first common-icons provider and converts it to a bitmap. If there
 * is no provider, or the provider has no icon of that name, it returns a blank 16x16 bitmap, made
 * transparent by the colour of its top-left pixel, so callers always get an image.
 */
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CommonIcons;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	internal class FileTransferHelper
	{
        public static Image GetImageFromCommonIcon(string stName)
        {
            Icon iconFolder;
            ICommonIconsProvider provider = APEnvironment.FirstCommonIconsProviderOrNull;
            if (provider!=null)
            {
                iconFolder = provider.GetIcon(stName);
            }
            else
            {
                iconFolder = null;
            }
            if (iconFolder != null)
                return Bitmap.FromHicon(iconFolder.Handle);

            Bitmap bmp = new Bitmap(16,16);
            bmp.MakeTransparent(bmp.GetPixel(0,0));
            return bmp;
        }
	}
}
