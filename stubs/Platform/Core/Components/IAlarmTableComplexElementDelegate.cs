// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IAlarmTableComplexElementDelegate
    {
        string GetAllValue();

        string GetAlarmClasses();

        string GetAlarmGroups();

        void Initialize(IVisualElem elem);
    }
}
