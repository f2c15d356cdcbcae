// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class TraceObjectWizard : Control
    {
        public TraceObjectWizard()
        {
        }
        public Control NameControl { get; set; }
    }
}
