using System.Windows.Forms;

namespace PELTELOR.ElreVia.TraceObject
{
    public class TraceObjectWizard : Control
    {
        public TraceObjectWizard()
        {
        }
        public Control NameControl { get; set; }
    }
}
