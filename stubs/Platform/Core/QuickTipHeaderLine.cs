// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class QuickTipHeaderLine
    {
        public QuickTipHeaderLine(string libraryPath, System.Drawing.FontStyle regular)
        {
        }
    }
}
