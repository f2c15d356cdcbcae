// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class QuickTipParameterLine
    {
        public QuickTipParameterLine()
        {
        }
        public void AddParameterCell(PELTELOR.ElreVia.Core.QuickTipParameterCell arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
