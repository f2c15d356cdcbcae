// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Storage
{
    public class DataServerConfigWizardPage : Control
    {
        public DataServerConfigWizardPage()
        {
        }
        public Control NameControl { get; set; }
    }
}
