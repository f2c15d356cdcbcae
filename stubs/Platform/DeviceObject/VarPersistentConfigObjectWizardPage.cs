// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class VarPersistentConfigObjectWizardPage : System.Windows.Forms.Control
    {
        public VarPersistentConfigObjectWizardPage()
        {
        }
        public System.Windows.Forms.Control ObjectNameControl { get; set; }
    }
}
