// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class UseableModulesTModuleItemRef
    {
        public string FixedInSlots { get; set; }

        public string UsedInSlots { get; set; }

        public string AllowedInSlots { get; set; }

        public string ModuleItemTarget { get; set; }
    }
}
