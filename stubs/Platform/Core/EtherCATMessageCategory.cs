// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class EtherCATMessageCategory
    {
        public static object Instance { get; set; }
    }
}
