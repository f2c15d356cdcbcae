// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Utilities
{
    public class DanglingCellsArea
    {
        public DanglingCellsArea(Rectangle arg0, bool arg1)
        {
        }
        public IRectangle Rectangle { get; set; }
    }
}
