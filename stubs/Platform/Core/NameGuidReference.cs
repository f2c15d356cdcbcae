// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NameGuidReference
    {
        public NameGuidReference(System.Guid gdChild, string stCurrentName)
        {
        }
        public System.Guid Guid { get; set; }
    }
}
