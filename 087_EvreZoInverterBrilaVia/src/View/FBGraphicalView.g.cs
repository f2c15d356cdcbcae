// The partial that XAML compilation would generate for FBGraphicalView.xaml (Windows-only): the
// markup declares no elements.
namespace EvreZo.Inverter.BrilaVia.View
{
    public partial class FBGraphicalView
    {
        public void InitializeComponent()
        {
        }
    }
}
