// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Core
{
    public class QuickTipParameterCell
    {
        public QuickTipParameterCell(string kind, FontStyle regular)
        {
        }
    }
}
