// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class Handle
    {
        public System.Guid ObjectGuid { get; set; }

        public int ProjectHandle { get; set; }
    }
}
