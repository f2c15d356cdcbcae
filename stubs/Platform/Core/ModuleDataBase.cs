// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ModuleDataBase
    {
        public int RackSlot { get; set; }

        public int RackNum { get; set; }
    }
}
