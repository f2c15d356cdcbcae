using System.Windows;

namespace EvreZo.Common.Plugin.DriveCustomization.ChildWindows
{
    /// <summary>
    /// The dialog that edits a soft parameter (its NewEditSoftParameterVM): its data context is what it edits (its layout, a XAML
    /// file, is not in the repository).
    /// </summary>
    public class NewEditSoftParameterCW : Window
    {
        public NewEditSoftParameterCW()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
