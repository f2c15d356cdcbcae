// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class RangeSelection : Selection
    {
        public RangeSelection(int start, int end)
        {
            Start = start;
            End = end;
        }
    }
}
