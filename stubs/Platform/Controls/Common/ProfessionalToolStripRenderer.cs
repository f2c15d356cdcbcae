// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Common
{
    public class ProfessionalToolStripRenderer : ToolStripRenderer
    {
        public ProfessionalToolStripRenderer()
        {
        }
    }
}
