// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCEditor;

namespace PELTELOR.ElreVia.Utilities
{
    public class CFCCommentElementCell
    {
        public CFCCommentElementCell(ICFCViewModel adapter, object id)
        {
        }
    }
}
