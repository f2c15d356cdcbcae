// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CFCOutputElementCell
    {
        public CFCOutputElementCell(PELTELOR.ElreVia.CFCEditor.ICFCViewModel adapter, object id)
        {
        }
    }
}
