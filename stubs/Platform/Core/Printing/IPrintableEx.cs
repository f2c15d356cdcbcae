// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Printing
{
    public interface IPrintableEx
    {
        IPrintPainterEx CreatePrintPainter(long arg0, int arg1);
    }
}
