// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class PairH
    {
        public static object Create(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode n, int iRow)
        {
            throw new System.NotImplementedException();
        }
    }
}
