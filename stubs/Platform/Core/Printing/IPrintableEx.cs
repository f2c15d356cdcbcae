// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Printing
{
    public interface IPrintableEx
    {
        PELTELOR.ElreVia.Core.Printing.IPrintPainterEx CreatePrintPainter(long arg0, int arg1);
    }
}
