using System.Windows;

namespace EvreZo.Common.Plugin.DriveCustomization.ChildWindows
{
    /// <summary>
    /// The dialog that edits a soft parameter enumeration: its data context is what it edits (its layout, a XAML
    /// file, is not in the repository).
    /// </summary>
    public class NewEditSoftParameterEnumCW : Window
    {
        public NewEditSoftParameterEnumCW()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
