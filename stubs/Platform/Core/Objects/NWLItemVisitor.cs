// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class NWLItemVisitor
    {
        public NWLItemVisitor(object stVisitor)
        {
        }
        public int CurrentNetwork { get; set; }
    }
}
