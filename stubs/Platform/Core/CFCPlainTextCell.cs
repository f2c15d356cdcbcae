// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CFCPlainTextCell
    {
        public CFCPlainTextCell(PELTELOR.ElreVia.CFCEditor.ICFCViewModel adapter, object id, bool arg2, bool arg3, System.Drawing.StringAlignment near, object enterThePageDescriptionHere)
        {
        }
    }
}
