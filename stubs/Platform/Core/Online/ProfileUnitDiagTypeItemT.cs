// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
    public class ProfileUnitDiagTypeItemT
    {
        public IEnumerable<ProfileUnitDiagTypeItemTRef> Ref { get; set; }
    }
}
