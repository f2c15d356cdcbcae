// The window that changes the default projects folder; its layout (XAML) is not among the part's
// files, so it opens with the folder view model as data context and no controls of its own.
using System.Windows;

namespace EvreZo.Inverter.BrilaVia.View.Windows
{
    public partial class ChangeDefaultFolderCW : Window
    {
        public ChangeDefaultFolderCW()
        {
            Title = "ChangeDefaultFolderCW";
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}
