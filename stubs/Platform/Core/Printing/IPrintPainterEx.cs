// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Printing
{
    public interface IPrintPainterEx
    {
        bool PrintPage(PELTELOR.ElreVia.Core.Printing.IPrintContext ctx, out int nConsumedHeight);
    }
}
