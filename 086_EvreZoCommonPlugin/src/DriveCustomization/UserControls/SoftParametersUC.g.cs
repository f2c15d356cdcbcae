// The partial that XAML compilation would generate for SoftParametersUC (its markup is not in the
// repo): the named list of the parameters and InitializeComponent.
using System.Windows.Controls;
using System.Windows.Data;

namespace EvreZo.Common.Plugin.DriveCustomization.UserControls
{
    public partial class SoftParametersUC
    {
        internal ListView lv;

        public void InitializeComponent()
        {
            lv = new ListView { Name = "lv" };
            lv.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Parameters"));
            lv.SetBinding(ListView.SelectedItemProperty, new Binding("SelectedParameter"));
            Content = lv;
        }
    }
}
