// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface ITargetSectionList : IEnumerable<ITargetSection>
    {
        ITargetSection this[string stName] { get; }
    }
}
