/*
 * Builds small icons for the error, warning, OK, enabled and safety states once, from resource
 * icons at the system small-icon size, and shares them as static fields. Every state except safety
 * also gets a bitmap made from its icon.
 */
using System.Drawing;
using System.Windows.Forms;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public static class IconHelper
    {

        public static Icon sErrorIconSmall = new Icon(Strings.CheckError, SystemInformation.SmallIconSize);
        /// <summary>
        /// Static field initializers run in textual order, so each icon exists before its bitmap is
        /// made from it.
        /// </summary>
        public static Bitmap sErrorBmpSmall = sErrorIconSmall.ToBitmap();

        public static Icon sWarningIconSmall = new Icon(Strings.CheckWarning, SystemInformation.SmallIconSize);
        public static Bitmap sWarningBmpSmall = sWarningIconSmall.ToBitmap();

        public static Icon sOKIconSmall = new Icon(Strings.CheckOK, SystemInformation.SmallIconSize);
        public static Bitmap sOKBmpSmall = sOKIconSmall.ToBitmap();

        public static Icon sEnabledIconSmall = new Icon(Strings.Enabled, SystemInformation.SmallIconSize);
        public static Bitmap sEnabledBmpSmall = sEnabledIconSmall.ToBitmap();

        public static Icon sSafetyIconSmall = new Icon(Strings.safety, SystemInformation.SmallIconSize);
    }
}
