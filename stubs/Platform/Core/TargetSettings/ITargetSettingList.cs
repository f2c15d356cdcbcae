// Stand-in for the platform's target setting list: the settings of a target section by name.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingList : IEnumerable<ITargetSetting>
    {
        ITargetSetting this[string stName] { get; }

        ITargetSetting this[int nIndex] { get; }

        int Count { get; }
    }
}
