using System.Windows;

namespace EvreZo.Common.Plugin.DriveCustomization.ChildWindows
{
    /// <summary>
    /// The dialog that edits a soft menu: its data context is what it edits (its layout, a XAML
    /// file, is not in the repository).
    /// </summary>
    public class NewEditSoftMenuCW : Window
    {
        public NewEditSoftMenuCW()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
