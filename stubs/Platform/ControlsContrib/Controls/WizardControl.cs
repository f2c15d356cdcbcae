// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.ControlsContrib.Controls
{
    public class WizardControl
    {
        public static IStatus Status { get; set; }
        public string WizardPages { get; set; }

        public int SelectedIndex { get; set; }

        public object EnableUpdateButton { get; set; }

        public object EnableNextButton { get; set; }

        public object EnableHelpButton { get; set; }

        public object EnableFinishButton { get; set; }

        public object EnableCloseButton { get; set; }

        public object EnableCancelButton { get; set; }

        public object EnableBackButton { get; set; }

        public Image Picture { get; set; }

        public string Title { get; set; }
    }
}
