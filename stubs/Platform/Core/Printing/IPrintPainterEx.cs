// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Printing
{
    public interface IPrintPainterEx
    {
        bool PrintPage(IPrintContext ctx, out int nConsumedHeight);
    }
}
