// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.CFCEditor;

namespace PELTELOR.ElreVia.Core
{
    public class CFCPlainTextCell
    {
        public CFCPlainTextCell(ICFCViewModel adapter, object id, bool arg2, bool arg3, StringAlignment near, object enterThePageDescriptionHere)
        {
        }
    }
}
