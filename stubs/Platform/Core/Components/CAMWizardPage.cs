// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Components
{
    public class CAMWizardPage : Control
    {
        public CAMWizardPage()
        {
        }
        public Control NameControl { get; set; }
    }
}
