// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class DanglingCellsArea
    {
        public DanglingCellsArea(System.Drawing.Rectangle arg0, bool arg1)
        {
        }
        public PELTELOR.ElreVia.Utilities.IRectangle Rectangle { get; set; }
    }
}
