// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FullyQualifiedInterface
    {
        public FullyQualifiedInterface(string stInterface, string stNameSpace)
        {
        }
    }
}
