// Hands a platform view (a Windows Forms control) to the WPF pages, which host its control.
using PELTELOR.ElreVia.Core.Views;

namespace EvreZo.Inverter.BrilaVia.View
{
    public class WinFormsControlWrapper
    {
        public IView View { get; set; }
    }
}
