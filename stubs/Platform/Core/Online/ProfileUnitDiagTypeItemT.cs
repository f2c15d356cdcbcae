// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class ProfileUnitDiagTypeItemT
    {
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Online.ProfileUnitDiagTypeItemTRef> Ref { get; set; }
    }
}
