// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class NWLItemBoxedAnalyzer
    {
        public NWLItemBoxedAnalyzer()
        {
        }
        public bool HasCallableBox { get; set; }
    }
}
