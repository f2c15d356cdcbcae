// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Common
{
    public class ProfessionalToolStripRenderer : System.Windows.Forms.ToolStripRenderer
    {
        public ProfessionalToolStripRenderer()
        {
        }
    }
}
