// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class ElreViaGuids
    {
        public static System.Guid HelpCategory { get; set; }
    }
}
