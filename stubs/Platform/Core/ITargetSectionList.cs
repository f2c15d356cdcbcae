// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface ITargetSectionList : IEnumerable<PELTELOR.ElreVia.Core.TargetSettings.ITargetSection>
    {
        PELTELOR.ElreVia.Core.TargetSettings.ITargetSection this[string stName] { get; }
    }
}
