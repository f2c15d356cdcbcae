// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Language
{
    public class CFCCommandCategory
    {
        public static System.Guid TypeGuid { get; set; }
    }
}
