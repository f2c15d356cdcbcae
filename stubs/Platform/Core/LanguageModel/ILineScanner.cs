// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILineScanner
    {
        PELTELOR.ElreVia.Core.LanguageModel.ILineScannerContext ScanLine(PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner, string s, PELTELOR.ElreVia.Core.LanguageModel.ILineScannerContext context, bool arg3, out PELTELOR.ElreVia.Core.LanguageModel.ILineScannerToken[] tokens);
    }
}
