/*
 * Print painter for a drive customization: it keeps the object it was given but draws nothing, as
 * PrintPage reports zero consumed height and returns false.
 */
namespace EvreZo.Common.Plugin.DriveCustomization
{
    using System.Drawing;
    using PELTELOR.ElreVia.Core.Printing;
    using EvreZo.Common.SoftParameters;

    public class DriveCustomizationPrintPainter : IPrintPainter
    {
        private IDriveCustomization driveCustomization;

        public DriveCustomizationPrintPainter(IDriveCustomization driveCustomization)
        {
            this.driveCustomization = driveCustomization;
        }

        public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
        {
            nConsumedHeight = 0;
            return false;
        }
    }
}
