// The partial that XAML compilation would generate for OnlineSelectedCfcParametersCW.xaml
// (Windows-only): its named element and InitializeComponent.
using System.Windows.Controls;

namespace EvreZo.Inverter.BrilaVia.View.Windows
{
    public partial class OnlineSelectedCfcParametersCW
    {
        internal Grid gridParameters;

        public void InitializeComponent()
        {
            gridParameters = new Grid { Name = "gridParameters" };
            Content = gridParameters;
        }
    }
}
