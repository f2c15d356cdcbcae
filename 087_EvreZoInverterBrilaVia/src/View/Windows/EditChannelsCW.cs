// The drive scope's dialog window (EditChannelsCW); its layout (XAML) is not among the part's files, so it
// opens with the scope's view model as data context and no controls of its own.
using System.Windows;

namespace EvreZo.Inverter.BrilaVia.View.Windows
{
    public partial class EditChannelsCW : Window
    {
        public EditChannelsCW()
        {
            Title = "EditChannelsCW";
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}
