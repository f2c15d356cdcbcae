// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface ITargetSection
    {
        ITargetSettingList Settings { get; }

        string Name { get; }

        PELTELOR.ElreVia.Core.ITargetSectionList SubSections { get; }
    }
}
