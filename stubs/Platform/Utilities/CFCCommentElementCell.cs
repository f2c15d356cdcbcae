// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class CFCCommentElementCell
    {
        public CFCCommentElementCell(PELTELOR.ElreVia.CFCEditor.ICFCViewModel adapter, object id)
        {
        }
    }
}
