// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PlcLogicObject
{
    public class GVLWizardPage : System.Windows.Forms.Control
    {
        public GVLWizardPage()
        {
        }
        public System.Windows.Forms.Control ObjectNameControl { get; set; }
    }
}
