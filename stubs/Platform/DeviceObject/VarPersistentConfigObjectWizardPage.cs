// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class VarPersistentConfigObjectWizardPage : Control
    {
        public VarPersistentConfigObjectWizardPage()
        {
        }
        public Control ObjectNameControl { get; set; }
    }
}
