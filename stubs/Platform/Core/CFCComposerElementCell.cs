// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCEditor;

namespace PELTELOR.ElreVia.Core
{
    public class CFCComposerElementCell
    {
        public CFCComposerElementCell(ICFCViewModel adapter, object id)
        {
        }
    }
}
