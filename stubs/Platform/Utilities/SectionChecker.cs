// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class SectionChecker
    {
        public SectionChecker(System.Func<PELTELOR.ElreVia.Utilities.IAnalyzerArgs, PELTELOR.ElreVia.Utilities.IMDecl, PELTELOR.ElreVia.Utilities.IMDecl, PELTELOR.ElreVia.Utilities.ISec, PELTELOR.ElreVia.Utilities.ISec, bool> checkEmbVisuDefaults)
        {
        }
    }
}
