// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class UnitDiagTypeItemT
    {
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Online.UnitDiagTypeItemTRef> Ref { get; set; }
    }
}
