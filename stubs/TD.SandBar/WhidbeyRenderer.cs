// Stand-in for TD.SandBar's WhidbeyRenderer: the bars drawn in the professional style.
using System.Windows.Forms;

namespace TD.SandBar
{
    public class WhidbeyRenderer : ToolStripProfessionalRenderer
    {
    }
}
