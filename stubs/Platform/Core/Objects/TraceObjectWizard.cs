// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class TraceObjectWizard : System.Windows.Forms.Control
    {
        public TraceObjectWizard()
        {
        }
        public System.Windows.Forms.Control NameControl { get; set; }
    }
}
