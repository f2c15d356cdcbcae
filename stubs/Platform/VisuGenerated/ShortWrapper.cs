// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public class ShortWrapper
    {
        public ShortWrapper(short flags)
        {
        }
        public short value { get; set; }
    }
}
