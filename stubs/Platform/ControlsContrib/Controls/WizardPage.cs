// Stand-in for the platform's controls: a page of a wizard; a full page hides the wizard's title area.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ControlsContrib.Controls
{
    public class WizardPage : Panel
    {
        public WizardPage()
        {
            Dock = DockStyle.Fill;
        }

        public bool FullPage { get; set; }

        /// <summary>Whether the page is the wizard's current one.</summary>
        public bool Selected { get; set; }
    }
}
