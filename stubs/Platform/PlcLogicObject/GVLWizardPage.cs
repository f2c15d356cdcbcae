// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PlcLogicObject
{
    public class GVLWizardPage : Control
    {
        public GVLWizardPage()
        {
        }
        public Control ObjectNameControl { get; set; }
    }
}
