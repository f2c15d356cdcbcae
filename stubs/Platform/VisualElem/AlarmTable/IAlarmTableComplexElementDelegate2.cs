// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
    public interface IAlarmTableComplexElementDelegate2 : IAlarmTableComplexElementDelegate
    {
    }
}
