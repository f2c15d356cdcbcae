// The partial that XAML compilation would generate for NewMenuUC.xaml (Windows-only): its named
// element and InitializeComponent, building what the markup declares.
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace EvreZo.Common.Plugin.DriveCustomization.UserControls
{
    public partial class NewMenuUC
    {
        internal RadTreeView tvMain;

        public void InitializeComponent()
        {
            tvMain = new RadTreeView { Name = "tvMain" };
            tvMain.MouseRightButtonDown += RadTreeView_MouseRightButtonDown;
            Content = tvMain;
        }
    }
}
