// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class QuickTipParameterCell
    {
        public QuickTipParameterCell(string kind, System.Drawing.FontStyle regular)
        {
        }
    }
}
