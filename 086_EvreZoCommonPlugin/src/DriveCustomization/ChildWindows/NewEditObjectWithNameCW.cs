using System.Windows;

namespace EvreZo.Common.Plugin.DriveCustomization.ChildWindows
{
    /// <summary>
    /// The dialog that edits an object with a name (a macro): its data context is what it edits (its layout, a XAML
    /// file, is not in the repository).
    /// </summary>
    public class NewEditObjectWithNameCW : Window
    {
        public NewEditObjectWithNameCW()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
