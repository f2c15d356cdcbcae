// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FamilyT
    {
        public string ProductFamily { get; set; }

        public object MainFamily { get; set; }
    }
}
