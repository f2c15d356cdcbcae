// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class AlarmManagementMessageCategory
    {
        public static object Singleton { get; set; }
    }
}
