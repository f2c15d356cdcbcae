// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
    public interface IAlarmTableComplexElementDelegate3 : IAlarmTableComplexElementDelegate2
    {
    }
}
