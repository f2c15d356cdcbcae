// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class RangeSelection : PELTELOR.ElreVia.Controls.Controls.Selection
    {
        public RangeSelection(int length, int length1)
        {
        }
    }
}
