// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class UseableSubmodulesTSubmoduleItemRef
    {
        public string FixedInSubslots { get; set; }

        public string UsedInSubslots { get; set; }

        public string AllowedInSubslots { get; set; }

        public string SubmoduleItemTarget { get; set; }
    }
}
