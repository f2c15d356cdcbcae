// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Storage
{
    public class DataServerConfigWizardPage : System.Windows.Forms.Control
    {
        public DataServerConfigWizardPage()
        {
        }
        public System.Windows.Forms.Control NameControl { get; set; }
    }
}
