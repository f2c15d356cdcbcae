// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class CAMWizardPage : System.Windows.Forms.Control
    {
        public CAMWizardPage()
        {
        }
        public System.Windows.Forms.Control NameControl { get; set; }
    }
}
