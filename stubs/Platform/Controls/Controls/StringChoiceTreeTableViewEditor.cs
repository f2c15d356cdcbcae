// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class StringChoiceTreeTableViewEditor
    {
        public StringChoiceTreeTableViewEditor(ArrayList stringValues)
        {
        }
    }
}
