// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class GfxCellAttributes
    {
        public GfxCellAttributes(GfxCellAttributes defaultAttributes)
        {
        }
        public void Define(object bACK_COLOR, object gold)
        {
            throw new NotImplementedException();
        }
    }
}
