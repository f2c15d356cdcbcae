// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILineScanner
    {
        ILineScannerContext ScanLine(IScanner scanner, string s, ILineScannerContext context, bool arg3, out ILineScannerToken[] tokens);
    }
}
