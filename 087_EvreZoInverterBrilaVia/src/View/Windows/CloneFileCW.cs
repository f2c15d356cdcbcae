// The clone file window: the clone file report control (its XAML is not among the part's files,
// so the window holds the control, which takes the window's data context).
using System.Windows;
using EvreZo.Inverter.BrilaVia.View.UserControls;

namespace EvreZo.Inverter.BrilaVia.View.Windows
{
    public partial class CloneFileCW : Window
    {
        public CloneFileCW()
        {
            Title = "CloneFileCW";
            Content = new CloneFileUC();
        }
    }
}
