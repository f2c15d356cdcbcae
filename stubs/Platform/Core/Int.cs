// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class Int
    {
        public static PELTELOR.ElreVia.Core.Int ParseLiteral(string st)
        {
            throw new System.NotImplementedException();
        }
    }
}
