// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class PenConfig
    {
        public PenConfig(System.Drawing.Color col, object solid)
        {
        }
    }
}
