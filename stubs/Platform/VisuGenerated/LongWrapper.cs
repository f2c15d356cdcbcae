// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public class LongWrapper
    {
        public LongWrapper()
        {
        }
        public int value { get; set; }
    }
}
