// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class MethodExtensions
    {
        public static bool SequenceContain(System.Collections.Generic.IList<System.Drawing.Point> endPoints, System.Collections.Generic.IList<System.Drawing.Point> indexPoints)
        {
            throw new System.NotImplementedException();
        }
    }
}
