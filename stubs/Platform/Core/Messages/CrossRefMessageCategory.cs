// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public class CrossRefMessageCategory
    {
        public static object Instance { get; set; }
    }
}
