// The scope's dialog of saved channel setups; its layout (XAML) is not among the part's files, so
// it opens with the setups' view model as data context and no controls of its own.
using System.Windows;

namespace EvreZo.Inverter.BrilaVia.View.Windows
{
    public partial class SavedChannelSetupCW : Window
    {
        public SavedChannelSetupCW()
        {
            Title = "SavedChannelSetupCW";
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}
