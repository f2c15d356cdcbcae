// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class SFCGeneratorBranch : SFCGeneratorContainer
    {
        public SFCGeneratorBranch(object arg0)
        {
        }
    }
}
