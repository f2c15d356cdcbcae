// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GfxCellAttributes
    {
        public GfxCellAttributes(PELTELOR.ElreVia.Core.GfxCellAttributes defaultAttributes)
        {
        }
        public void Define(object bACK_COLOR, object gold)
        {
            throw new System.NotImplementedException();
        }
    }
}
